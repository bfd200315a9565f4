using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// A riot in one country between two warring countries. RDate and the state fields are kept as
    /// strings, so any ordering or comparison of them is done as text.
    /// </summary>
    public class Riots
    {
        /// <summary>
        /// Assigned by SQLite on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        /*
       * Mevcut Riot ID si
       */
        public int ID { get; set; }
        /*
         * Mevcut Riot un olduğu country ID si
         */

        public int RCountryID { get; set; }
        /*
         * Mevcut ülkenin İsmi
         */

        public string RCountryName { get; set; }
        /*
         * Riot ın oluştuğu Tarih Bilgisi
         */

        public string RDate { get; set; }
        /*
         * Riot Durumu
         */

        public string RState { get; set; }
        /*
         * Riot ın oluştuğu 1. ülkenin ID si
         */

        public int RWarCountry1ID { get; set; }
        /*
         * Riot ın oluştuğu 1. ülkenin Name si
         */

        public string RWarCountry1Name { get; set; }
        /*
         * Riot ın oluştuğu 1. ülkenin Durum bilgisi
         */

        public string RWarCountry1State { get; set; }
        /*
         * Riot ın oluştuğu 2. ülkenin ID si
         */

        public int RWarCountry2ID { get; set; }
        /*
         * Riot ın oluştuğu 2. ülkenin Name si
         */

        public string RWarCountry2Name { get; set; }
        /*
         * Riot ın oluştuğu 2. ülkenin Durum bilgisi
         */
        public string RWarCountry2State { get; set; }
    }
}
