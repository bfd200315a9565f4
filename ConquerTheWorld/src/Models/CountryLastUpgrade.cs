using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// Remembers the previous boost country by both ID and name, so the name can be shown without
    /// looking up the Country table.
    /// </summary>
    public class CountryLastUpgrade
    {
        /// <summary>
        /// Assigned by SQLite on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
            /*
     * CL ID si
     **/
        public int ID { get; set; }
        /*
         * Bu ülkenin bir önceki boost ülkesinin ID si
         */
        public int CLUCountryID { get; set; }
        /*
         * Bu ülkenin bir önceki boost ülkesinin ismi 
         */
        public string CLUCountryName { get; set; }
    }
}
