using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// Holds one visibility flag per continent, each stored as an integer; the names follow the
    /// continent numbers used by Country.CContinent.
    /// </summary>
    public class MySettings
    {
        /// <summary>
        /// Assigned by SQLite on insert.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        /*
         * Mevcut ayarın ID si
         */
        public int ID { get; set; }
        /*
         * Gösterilsin mi?
         */
        public int ShowEuropa { get; set; }
        /*
         * Gösterilsin mi?
          */
        public int ShowAsia { get; set; }
        /*
         * Gösterilsin mi?
         */
        public int ShowAfrica { get; set; }
        /*
         * Gösterilsin mi?
         */
        public int ShowAustralia { get; set; }
        /*
         * Gösterilsin mi?
         */
        public int ShowNortAmerica { get; set; }
        /*
         * Gösterilsin mi?
         */
        public int ShowSouthAmerica { get; set; }
        /*
         * Gösterilsin mi?
         */
        public int ShowAntartica { get; set; }
        /*
         * Gösterilsin mi?
         */
        public int ShowWorld { get; set; }
    }
}
