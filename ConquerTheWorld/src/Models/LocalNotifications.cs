using System;
using SQLite;

namespace ConquerTheWorld.Models
{
    /// <summary>
    /// A stored notification record with its process ID, process type, message and date.
    /// </summary>
    public class LocalNotifications
    {
        /// <summary>
        /// Assigned by SQLite on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        /*
       * LocalNotifications ID si
       */
        public int ID { get; set; }
        /*
         * LocalNotifications Process ID si
         */

        public int LNProcessID { get; set; }
        /*
         * LocalNotifications Process Type 
         */

        public string LNProcessType { get; set; }
        /*
         * LocalNotifications Message 
         */

        public string LNMessage { get; set; }
        /*
         * LocalNotifications Tarih 
         */

        public DateTime LNDate { get; set; }
    }
}
