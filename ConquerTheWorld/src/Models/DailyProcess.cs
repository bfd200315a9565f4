using System;
using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// One row per daily session record, holding the reward flags and greeting counters for that
    /// date.
    /// </summary>
    public class DailyProcess
    {
        /// <summary>
        /// Assigned by SQLite on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        /*
         * Günlük Mevcut İşlem ID si
         */
        public int ID { get; set; }
        /*
         * Günlük Mevcut İşlem Tarihi
         */

        public DateTime DPDate { get; set; }
        /*
         * Eğer Günlük Mevcut İşlemde savaşla ilgili ödül tamamlandıysa 1; tamamlanmadıysa 0
         */
        public int DPWarIsCompleted { get; set; }
        /*
         * Eğer Günlük Mevcut İşlemde reklam izlendiyse 1; izlenmedi ise 0
         */
        public int DPAdsIsCompleted { get; set; }
        /*
         * Güne iyi sabahlar ile başlayan işlemler
         */
        public int DPGoodMorning { get; set; }
        /*
         * Güne iyi öğlenler ile başlayan işlemler
         */
        public int DPGoodAfternoon { get; set; }
        /*
         * Güne iyi akşamlar ile başlayan işlemler
         */
        public int DPGoodNight { get; set; }
        /*
        * Güne iyi geceler ile başlayan işlemler
        */
        public int DPGoodTonight { get; set; }
        /*
         * Son login olduğu zaman bilgisi
         */
        public DateTime DPLastLogin { get; set; }
    }
}
