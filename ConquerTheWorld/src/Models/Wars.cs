using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// One row per match. WDate is stored as a string, while the start and finish times are stored
    /// as integers.
    /// </summary>
    public class Wars
    {
        /// <summary>
        /// Assigned by SQLite on insert.
        /// </summary>
        [AutoIncrement, PrimaryKey]
        //Mevcut Savaş seti; 1 den başlayacak ve sürekli artarak gidecek
        public int ID { get; set; }
        //Mevcut savaşı yapan ana ülkenin ID si
        public int WCID { get; set; }
        //Kazanma ve kaybetme durumlarının kapıştığı match
        public string WMatch { get; set; }
        //Bu maça ait içinde bulunulan kaybetme sayısı
        public int WLoseCount { get; set; }
        //Bu maça ait içinde bulunulan kazanma sayısı
        public int WWinCount { get; set; }
        //Bu match bitti mi bitmedi mi sonucu; biterse 1; bitmediyse 0
        public int WIsFinished { get; set; }
        //Bu match in durumu
        public string WState { get; set; }
        //Bu savaşın oluşmuş olduğu tarih
        public string WDate { get; set; }
        //Bu match riot oluşturacak mı?
        public int WIsRiot { get; set; }
        //Başlangıç Saati
        public int WStartTime { get; set; }
        /// <summary>
        /// Finish time, stored in the same integer form as WStartTime.
        /// </summary>
        public int WFinishTime { get; set; }
        //Kaç defa ek süre alındı?
        public int WAdditionalTimeCount { get; set; }
        /// <summary>
        /// Level kept as a string, matching MyProfile.PLevel.
        /// </summary>
        public string WLevel { get; set; }
        //Bu savaşın kaç aşamadan oluştuğu
        public int WTotalRaund { get; set; }
        /// <summary>
        /// Integer flag; its meaning is not defined in this file.
        /// </summary>
        public int WShowAnalyze { get; set; }
    }
}
