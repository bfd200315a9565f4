using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// Tracks the progress state of a war; WarID points to a Wars row.
    /// </summary>
    public class RoadMap
    {
        /// <summary>
        /// Assigned by SQLite on insert.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        /*
         * Mevcut RoadMap ID si
         **/
        public int ID { get; set; }
        /*
         * Mevcut Roadmap ın ait olduğu War ID si
         */
        public int WarID { get; set; }
        /*
         * Mevcut Roadmap ın durumu
         */
        public int RMState { get; set; }
        /*
         * Mevcut Roadmap ın tamamlanıp tamamlanmadığı 
         */
        public int RMIsCompleted { get; set; }
    }
}
