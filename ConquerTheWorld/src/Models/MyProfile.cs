using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// The player's profile row, holding the home country, the coin total, the current war and the
    /// mood totals.
    /// </summary>
    public class MyProfile
    {
        /// <summary>
        /// Assigned by SQLite on insert.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        /*
       * Mevcut profilin ID si
       **/
        public int ID { get; set; }

        /*
         * Ana Ülkemin ID si
         */
        public int PCountryID { get; set; }
        /*
         * Ana Ülkemin Adı
         */
        public string PCountryName { get; set; }
        /// <summary>
        /// Integer total kept beside the five mood totals below; how it relates to them is not
        /// enforced here.
        /// </summary>
        public int PTotalCount { get; set; }
        /*
         * Tüm Olası 5 Durum Sorgusunun Toplamı 
         */
        public int PTotalVHappy { get; set; }
        /// <summary>
        /// Running total for the Happy mood, paired with Country.CHappy.
        /// </summary>
        public int PTotalHappy { get; set; }
        /// <summary>
        /// Running total for the Unstable mood, paired with Country.CUnStable.
        /// </summary>
        public int PTotalUnStable { get; set; }
        /// <summary>
        /// Running total for the Sad mood, paired with Country.CSad.
        /// </summary>
        public int PTotalSad { get; set; }
        /// <summary>
        /// Running total for the Very Sad mood, paired with Country.CVSad.
        /// </summary>
        public int PTotalVSad { get; set; }
        /*
         * Ana Ülkemin sahip olduğu toplam coin miktarı
         */
        public int PTotalCoin { get; set; }
        /*
         * Mevcut savaşımın ID si
         */
        public int PCountryWarID { get; set; }
        /*
         * Mevcut savaşımın ismi
         */
        public string PCountryWarName { get; set; }
        /*
         * Mevcut savaşımın seviyesi
         */
        public string PLevel { get; set; }
        /*
         * Kullanıcının Adı
         */
        public string PName { get; set; }
        /*
        * Cinsiyeti
        */
        public string PSex { get; set; }
        /*
         * Mevcut savaşın başlamış olup olmadığı bilgisi
         */
        public int PIsWarStarted { get; set; }
        /*
         * Mevcut savaşın bitmiş olup olmadığı bilgisi
         */
        public int PIsWarOver { get; set; }
    }
}
