using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// Links a country to a friend country by ID, with the friend's name stored alongside so it can
    /// be shown directly.
    /// </summary>
    public class FriendCountry
    {
        [PrimaryKey, AutoIncrement]
        /*
         * Friend Country kaydının ID si
         */
        public int ID { get; set; }
        /*
         * Country ID si
         */
        public int CountryID { get; set; }
        /*
         * Friend Country ID si
         */
        public int FCID { get; set; }
        /*
         * Friend Country ismi
         */
        public string FCName { get; set; }
        /// <summary>
        /// Integer position of the friend entry; its ordering rule is not defined here.
        /// </summary>
        public int FCIDIndex { get; set; }
        /// <summary>
        /// Integer flag stored the same way as Country.CIsOur.
        /// </summary>
        public int FCIsOur { get; set; }
    }
}
