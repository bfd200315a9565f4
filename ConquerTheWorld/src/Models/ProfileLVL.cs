namespace ConquerTheWorld.Models
{
    /// <summary>
    /// One entry of the level picker on the profile page; built in memory, not stored in SQLite.
    /// </summary>
    public class ProfileLVL
    {
        /*
         * Seviye ID si
         */
        public int ID { get; set; }
        /*
         * Seviyenin Türkçe adı, MyProfile.PLevel ile aynı biçimde
         */
        public string PLVLName { get; set; }
        /*
         * Seviyenin İngilizce adı
         */
        public string PLVLNameEng { get; set; }
        /*
         * Seviye listesinde gösterilen ad
         */
        public string PLVLFreeArea { get; set; }
    }
}
