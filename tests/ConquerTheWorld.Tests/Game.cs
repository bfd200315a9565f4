using System;
using System.IO;
using System.Linq;
using AndroidHost;
using ConquerTheWorld.Droid;
using ConquerTheWorld.Helper;
using Xunit;

// Xamarin.Forms, App and MainActivity keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConquerTheWorld.Tests
{
    /// <summary>
    /// Each test plays a fresh install: its own personal folder, started from MainActivity
    /// through the host, as a player starts the game.
    /// </summary>
    public abstract class Game : IDisposable
    {
        protected readonly string Home = Path.Combine(Path.GetTempPath(), "ctw-" + Guid.NewGuid().ToString("N"));
        protected Launcher Host;

        protected Game()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
        }

        /// <summary>Starts the game and returns the first screen.</summary>
        protected string Start()
        {
            Host = Launcher.Start(new MainActivity(), TextWriter.Null);
            return Launcher.Log.Last();
        }

        /// <summary>Starts the game and waits for Setup to open the next page.</summary>
        protected string StartAndWait()
        {
            Start();
            return Host.Wait(7);
        }

        /// <summary>Starts a fresh game, picks Turkey and taps Next: SelectCountryWarPage.</summary>
        protected string PickTurkeyAndNext()
        {
            string screen = StartAndWait();
            screen = Host.Pick(Find(screen, "picker:"), Db(m => m.Country_All()).FindIndex(c => c.CNameEng == "Turkey"));
            Assert.Contains("Turkey", screen);
            Host.Tap(Find(screen, "<next.png>"));
            return Host.Wait(1);
        }

        /// <summary>Looks at the screen every quarter second until it shows text, for at most the given seconds.</summary>
        protected string WaitFor(string text, double seconds)
        {
            string screen = Host.Look();
            for (double waited = 0; !screen.Contains(text) && waited < seconds; waited += 0.25)
                screen = Host.Wait(0.25);
            return screen;
        }

        /// <summary>The number n of the line "[n] text" on the screen.</summary>
        protected static int Find(string screen, string text)
        {
            string line = screen.Split(Environment.NewLine).First(l => l.StartsWith("[") && l.Contains(text));
            return Number(line);
        }

        /// <summary>The n of a screen line "[n] ...".</summary>
        protected static int Number(string line) => int.Parse(line.Substring(1, line.IndexOf(']') - 1));

        /// <summary>The k of the list row or picker item "  k: text..." on the screen.</summary>
        protected static int Item(string screen, string text)
        {
            string line = screen.Split(Environment.NewLine).First(l => l.StartsWith("  ") && l.Contains(": ") && (l.Substring(l.IndexOf(": ") + 2) + " ").StartsWith(text + " "));
            return int.Parse(line.Substring(0, line.IndexOf(':')).Trim());
        }

        protected static T Db<T>(Func<SQLiteManager, T> query)
        {
            SQLiteManager manager = new SQLiteManager();
            try { return query(manager); }
            finally { manager.Dispose(); }
        }

        protected static bool Toasted(string text) => Launcher.Log.Any(l => l.StartsWith("TOAST: ") && l.Contains(text));

        public void Dispose()
        {
            if (Host == null)
                return;
            Host.Quit();
            Assert.Empty(Host.Errors);
        }
    }
}
