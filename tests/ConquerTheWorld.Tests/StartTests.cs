/*
 * These tests cover what a start does: Setup's wait screen, the greeting for a returning player,
 * the first filling of the world's tables, and the route to WinGame. Each run begins with Start,
 * and Db reads the database to see what the start wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConquerTheWorld.Models;
using Xunit;

namespace ConquerTheWorld.Tests
{
    /// <summary>MainActivity, App and Setup: the start, the world it fills and where it leads.</summary>
    public class StartTests : Game
    {
        [Fact]
        public void FirstStartShowsSetupThenSelectCountryPage()
        {
            string screen = Start();

            Assert.StartsWith("== Setup", screen);
            Assert.Contains("Please wait", screen);
            // The DailyProcess row is already written while Setup is still showing.
            Assert.NotNull(Db(m => m.DailyProcess_Get()));
            // Setup moves on by itself; seven seconds covers its wait.
            Assert.StartsWith("== SelectCountryPage", Host.Wait(7));
        }

        [Fact]
        public void ReturningPlayerIsGreetedByTimeOfDayAndName()
        {
            Start();
            Host.Quit();
            Db(m =>
            {
                // The name is stored as "ayşe" and is expected in the greeting as "Ayşe".
                m.Insert(new MyProfile { PLevel = "Seviye 2", PName = "ayşe", PCountryName = "Türkiye" });
                DailyProcess day = m.DailyProcess_Get();
                day.DPDate = day.DPDate.AddDays(-1);
                return m.Update(day);
            });

            string screen = Start();

            int hour = DateTime.Now.Hour;
            // These are the same hour bands as the greeting: 6–10 morning, 11–17 afternoon, 18–23
            // evening and 0–5 night. Hour 14, for example, gives Good afternoon.
            string greeting = hour >= 6 && hour <= 10 ? "Good morning" : hour >= 11 && hour <= 17 ? "Good afternoon" : hour >= 18 ? "Good evening" : "Good night";
            Assert.Contains(greeting + " Ayşe", screen);
            Assert.Contains("Loading the game", screen);
        }

        [Fact]
        public void FirstStartFillsTheWorldOnceAndSecondStartAddsNothing()
        {
            Start();

            List<Country> countries = Db(m => m.Country_All());
            // The world holds 547 people in all; WholeWorldWonStartsIntoWinGame uses the same
            // number as its very happy total.
            Assert.Equal(547, countries.Sum(c => c.CFirst));
            Assert.All(countries, c => Assert.True(c.CFirst >= 1 && c.CLast == c.CWarFirst && c.CWarFirst == c.CFirst && c.CIsOur == 0));
            // A breadth-first walk over neighbour pairs starts from the first country and adds
            // both ends of each pair. Reaching every country means all countries are connected
            // through neighbour pairs.
            var reached = new HashSet<int> { countries[0].ID };
            var next = new Queue<int>(reached);
            while (next.Count > 0)
                foreach (NeighborCountry pair in Db(m => m.NeighborCountry_ByCID(next.Dequeue())))
                    foreach (int id in new[] { pair.CID, pair.NCID })
                        if (reached.Add(id))
                            next.Enqueue(id);
            Assert.Equal(countries.Count, reached.Count);
            Assert.Equal(new[] { "canım", "güzelim", "tatlım", "yakışıklı" }, Db(m => m.NickNames_All()).Select(n => n.NNName).OrderBy(n => n));
            Assert.Equal(1, Db(m => m._sqliteconnection.Table<MySettings>().Count()));

            // Counts taken after the first start are compared with those after a second start,
            // which must add no rows.
            int pairs = Db(m => m._sqliteconnection.Table<NeighborCountry>().Count());
            Host.Quit();
            Start();
            Assert.Equal(countries.Count, Db(m => m.Country_All()).Count);
            Assert.Equal(pairs, Db(m => m._sqliteconnection.Table<NeighborCountry>().Count()));
            Assert.Equal(4, Db(m => m.NickNames_All()).Count);
            Assert.Equal(1, Db(m => m._sqliteconnection.Table<MySettings>().Count()));
        }

        [Fact]
        public void WholeWorldWonStartsIntoWinGame()
        {
            Start();
            Host.Quit();
            // 547 very happy people is every person in the world; with a war both started and
            // over, the start goes to WinGame.
            Db(m => m.Insert(new MyProfile { PLevel = "Seviye 9", PName = "ali", PTotalVHappy = 547, PIsWarStarted = 1, PIsWarOver = 1 }));

            Start();

            Assert.StartsWith("== WinGame", Host.Wait(7));
        }
    }
}
