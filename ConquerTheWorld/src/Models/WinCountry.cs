using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// Per-war tally of wins against one country; it mirrors the structure of LoseCountry.
    /// </summary>
    public class WinCountry
    {
        /// <summary>
        /// Assigned by SQLite on insert.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        /*
         * Mevcut WinCountry ID si
         */
        public int ID { get; set; }
        /*
         * Mevcut WinCountry ya ait Wars ID si
         */
        public int WarID { get; set; }
        /*
         * Mevcut WinCountrydeki ülkenin ID si
         */
        public int WCID { get; set; }
        /*
         * Mevcut WinCountrydeki ülkenin İsmi
         */
        public string WCName { get; set; }
        /*
         * Mevcut WinCountrydeki ülkenin Kaç defa kazanıldığı bilgisi
         */
        public int WCount { get; set; }
        /*
         * Mevcut WinCountrydeki ülkenin tamamlanmış olup olmadığı bilgisi
         */
        public int WIsComplete { get; set; }
    }
}
