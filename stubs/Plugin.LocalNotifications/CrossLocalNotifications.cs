// Stand-in for the local notifications plugin. Show schedules a notification that prints
// "NOTIFICATION title: body" when it is due; Cancel drops it.
using System;
using System.Collections.Generic;
using System.Threading;
using Plugin.LocalNotifications.Abstractions;

namespace Plugin.LocalNotifications.Abstractions
{
    public interface ILocalNotifications
    {
        void Show(string title, string body, int id, DateTime notifyTime);
        void Cancel(int id);
    }
}

namespace Plugin.LocalNotifications
{
    public static class CrossLocalNotifications
    {
        public static ILocalNotifications Current { get; } = new ConsoleNotifications();
    }

    class ConsoleNotifications : ILocalNotifications
    {
        /// <summary>
        /// Timers live only in this process's memory, so unlike the plugin's system notifications,
        /// anything scheduled here is lost when the program ends.
        /// </summary>
        readonly Dictionary<int, Timer> scheduled = new Dictionary<int, Timer>();

        public void Show(string title, string body, int id, DateTime notifyTime)
        {
            Cancel(id);
            TimeSpan due = notifyTime - DateTime.Now;
            lock (scheduled)
                scheduled[id] = new Timer(_ =>
                {
                    Console.WriteLine("NOTIFICATION " + title + ": " + body);
                    Cancel(id);
                }, null, due < TimeSpan.Zero ? TimeSpan.Zero : due, Timeout.InfiniteTimeSpan);
        }

        public void Cancel(int id)
        {
            lock (scheduled)
                if (scheduled.TryGetValue(id, out Timer timer))
                {
                    timer.Dispose();
                    scheduled.Remove(id);
                }
        }
    }
}
