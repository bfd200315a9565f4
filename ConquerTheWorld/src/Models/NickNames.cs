using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// Stores candidate nicknames together with an integer confirmation flag.
    /// </summary>
    public class NickNames
    {
        /// <summary>
        /// Assigned by SQLite on insert.
        /// </summary>
        [AutoIncrement, PrimaryKey]

        /*
        * Mevcut nickname ID si
        */
        public int ID { get; set; }

        /*
         * Nickname name
         */
        public string NNName { get; set; }

        /*
         * Name onaylandı mı!
         */
        public int NNIsConfirm { get; set; }
    }
}
