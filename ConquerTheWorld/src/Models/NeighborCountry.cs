using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// One row per adjacency from CID to NCID, with both names stored so they can be shown without
    /// a join.
    /// </summary>
    public class NeighborCountry
    {
        /// <summary>
        /// Assigned by SQLite on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        /*
         * Country Nieghbor ID si
         */
        public int ID { get; set; }
        /*
         * Country ID si
         */
        public int CID { get; set; }
        /*
         * Country name
         */
        public string CName { get; set; }
        /*
         * Neighbor Country ID si
         */
        public int NCID { get; set; }
        /*
         * Neighbor Country ismi
         */
        public string NCName { get; set; }
    }
}
