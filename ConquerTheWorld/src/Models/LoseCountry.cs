using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// Per-war tally of losses against one country; WarID points to a Wars row.
    /// </summary>
    public class LoseCountry
    {
        /// <summary>
        /// Assigned by SQLite on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        /*
         * Mevcut LoseCountry ID si
         */
        public int ID { get; set; }
        /*
         * Mevcut LoseCountry ye ait Wars ID si
         */

        public int WarID { get; set; }
        /*
         * Mevcut LoseCountrydeki ülkenin ID si
         */
        public int LCID { get; set; }
        /*
         * Mevcut LoseCountrydeki ülkenin İsmi
         */
        public string LCName { get; set; }
        /*
         * Mevcut LoseCountrydeki ülkenin Kaç defa kaybedildiği bilgisi
         */
        public int LCount { get; set; }
        /*
         * Mevcut LoseCountrydeki ülkenin tamamlanmış olup olmadığı bilgisi
         */
        public int LIsComplete { get; set; }
    }
}
