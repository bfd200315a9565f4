using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// One row per country in the SQLite table; the integer flags here hold 1 or 0 rather than
    /// bool, as the column comments below describe.
    /// </summary>
    public class Country
    {
        /// <summary>
        /// SQLite-net assigns ID on insert because of AutoIncrement, so rows created in code should
        /// leave it at 0.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        /*
         * Mevcut ülke ID si
         */
        public int ID { get; set; }
        /*
         * Ülkenin Adı; ekranda gözükür
         */
        public string CName { get; set; }
        /*
         * Ülkenin İngilizce Abreviation Değeri; arkada kullanılır
         */
        public string CNameEng { get; set; }
        /*
         * Ülkenin özgür alanı; ekranda yüzde barı şeklinde gözükür
         */
        public string CFreeArea { get; set; }
        /*
         * Ülkenin tipi
         */
        public int CFirst { get; set; }
        /// <summary>
        /// Kept as a separate integer beside CFirst; its values are not defined in this file.
        /// </summary>
        public int CWarFirst { get; set; }
        /*
         * Ülkenin Son Eylemi
         * 1 - Very Happy: Çok Mutlu (Random Değil)
         * 2- Happy: Mutlu (Random Değil)
         * 3 - Unstable: Kararsız (Random Değil)
         * 4 - Sad: Mutsuz (Random Değil)
         * 5 - Very Sad: Çok Kızgın (Random Değil)
         */
        public int CLast { get; set; }
        /*
         * 1- Çok Mutlu (Tüm Ülkeleri İlgilendiren)
         */
        public int CVHappy { get; set; }
        /*
         * 2- Mutlu (Tüm Ülkeleri İlgilendiren)
         */
        public int CHappy { get; set; }
        /*
         * 3- Kararsız (Tüm Ülkeleri İlgilendiren)
         */
        public int CUnStable { get; set; }
        /*
         * 4- Mutsuz (Tüm Ülkeleri İlgilendiren)
         */
        public int CSad { get; set; }
        /*
         * 5- Çok Kızgın (Tüm Ülkeleri İlgilendiren)
         */
        public int CVSad { get; set; }
        /*
         * Eğer ülke bizimse 1; değilse 0
         */
        public int CIsOur { get; set; }
        /*
         * Eğer ülke mevcut mücadelemde oynuyorsa 1; değilse 0
         */
        public int CIsActive { get; set; }
        /*
         *          0-> Dünya
         *          1 -> Europe
         *          2 -> Asia
         *          3 -> Africa
         *         4 -> Australia
         *         5 -> North America
         *         6 -> South America
         *         7 -> Antartica
         */
        public int CContinent { get; set; }
        /*
         * Eğer ülke bizim ise kazandığı coin sayısı; bizim değil ise savaş başında sahip olduğu coin sayısı
         */
        public int CCoin { get; set; }
        /// <summary>
        /// Stored as an integer like the other flags on this table.
        /// </summary>
        public int CIsHalfLose { get; set; }
    }
}
