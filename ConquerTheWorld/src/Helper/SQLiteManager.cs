/*
 * Wraps one sqlite-net connection and offers generic insert, update and delete, table setup, a
 * game reset, and per-table query methods over the ConquerTheWorld.Models types. The connection
 * comes from the platform's ISQLiteConnection implementation, resolved once in the constructor,
 * and every method shares it through a public field. Most query methods catch every exception and
 * return null for lists and single rows, or 0 for counts, so callers have to check for null.
 * Country_ByID, Country_ByName, both NeighborCountry queries, FriendCountry_ByID,
 * LocalNotifications_ByLNProcessID, Riots_ByID, Riots_ByRCountryID, NickNames_ByNNName and the
 * generic write methods let exceptions propagate. CreateAllTable has to run before any query on a
 * fresh database, and Dispose ends use of the instance.
 */
using ConquerTheWorld.Models;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace ConquerTheWorld.Helper
{
    /// <summary>
    /// Holds no state besides the connection, so several instances can exist side by side, each
    /// with whatever connection the platform hands back.
    /// </summary>
    public class SQLiteManager
    {
        /// <summary>
        /// Public and shared by every method here; once Dispose has run, any further call on this
        /// instance uses the disposed connection.
        /// </summary>
        public SQLite.SQLiteConnection _sqliteconnection;
        
        /// <summary>
        /// Needs a platform implementation of ISQLiteConnection registered with DependencyService
        /// before the first instance is created.
        /// </summary>
        public SQLiteManager()
        {
            _sqliteconnection = DependencyService.Get<ISQLiteConnection>().GetConnection();
        }

        #region Base

        /// <summary>
        /// Returns the row count that sqlite-net reports; exceptions such as constraint errors
        /// reach the caller.
        /// </summary>
        public int Insert<T>(T _modal)
        {
            return _sqliteconnection.Insert(_modal);
        }

        /// <summary>
        /// sqlite-net finds the row by the model's primary key, so the object must carry the key of
        /// an existing row; the result is the number of rows changed.
        /// </summary>
        public int Update<T>(T _modal)
        {
            return _sqliteconnection.Update(_modal);
        }

        /// <summary>
        /// The id is taken as the primary key of table T; the result is 0 when no row has that key.
        /// </summary>
        public int Delete<T>(int id)
        {
            return _sqliteconnection.Delete<T>(id);
        }

        /// <summary>
        /// sqlite-net's CreateTable creates a missing table and adds missing columns to an existing
        /// one, so this can run on every start without losing rows.
        /// </summary>
        public void CreateAllTable()
        {
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.Country>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.CountryLastUpgrade>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.DailyProcess>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.FriendCountry>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.LocalNotifications>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.LoseCountry>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.MyProfile>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.MySettings>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.NeighborCountry>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.NickNames>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.Riots>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.RoadMap>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.Wars>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.WinCountry>();
        }

        /// <summary>
        /// Resets game progress; res is set to 1 and never changed, so a failure shows up only as
        /// an exception, possibly after some tables were already dropped.
        /// </summary>
        public int ClearAllTable()
        {
            int res = 1;
            
            
            // Only the per-game tables are dropped; Country, FriendCountry, NickNames, MySettings
            // and NeighborCountry keep their rows and get only their state fields reset below.
            _sqliteconnection.DropTable<ConquerTheWorld.Models.CountryLastUpgrade>();
            _sqliteconnection.DropTable<ConquerTheWorld.Models.DailyProcess>();
            _sqliteconnection.DropTable<ConquerTheWorld.Models.LocalNotifications>();
            _sqliteconnection.DropTable<ConquerTheWorld.Models.LoseCountry>();
            _sqliteconnection.DropTable<ConquerTheWorld.Models.MyProfile>();
            _sqliteconnection.DropTable<ConquerTheWorld.Models.Riots>();
            _sqliteconnection.DropTable<ConquerTheWorld.Models.RoadMap>();
            _sqliteconnection.DropTable<ConquerTheWorld.Models.Wars>();
            _sqliteconnection.DropTable<ConquerTheWorld.Models.WinCountry>();

            // Country_All returns only rows with CIsActive == 1, so inactive countries keep their
            // ownership and mood values.
            List<ConquerTheWorld.Models.Country> CountryList = Country_All();
            foreach (var item in CountryList) 
            {
                item.CIsHalfLose = 0;
                item.CIsOur = 0;
                // CLast is restored by copying CWarFirst rather than being set to zero like the
                // other fields.
                item.CLast = item.CWarFirst;
                item.CVHappy = 0;
                item.CHappy = 0;
                item.CUnStable = 0;
                item.CSad = 0;
                item.CVSad = 0;

                // Rows are written one at a time with no transaction around the loop.
                Update(item);
            }

            List<ConquerTheWorld.Models.FriendCountry> FriendCountryList = FriendCountry_All();
            foreach (var item in FriendCountryList)
            {
                // Only rows with FCIsOur == 1 are written, so untouched friend rows cost no
                // update.
                if (item.FCIsOur == 1)
                {
                    item.FCIsOur = 0;
                    Update(item);
                }
            }

            // The dropped tables come back empty, so readers such as MyProfile_Get,
            // DailyProcess_Get and CountryLastUpgrade_Get return null until new rows are inserted.
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.CountryLastUpgrade>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.DailyProcess>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.LocalNotifications>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.LoseCountry>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.MyProfile>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.Riots>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.RoadMap>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.Wars>();
            _sqliteconnection.CreateTable<ConquerTheWorld.Models.WinCountry>();


            // MySettings_Get returns null both for an empty table and on an error; either way a
            // new settings row with all flags at 0 is inserted.
            ConquerTheWorld.Models.MySettings modalMySettings = MySettings_Get();

            if (modalMySettings == null)
            {
                modalMySettings = new MySettings();
                modalMySettings.ShowEuropa = 0;
                modalMySettings.ShowAsia = 0;
                modalMySettings.ShowNortAmerica = 0;
                modalMySettings.ShowSouthAmerica = 0;
                modalMySettings.ShowAfrica = 0;
                modalMySettings.ShowAustralia = 0;
                modalMySettings.ShowAntartica = 0;
                modalMySettings.ShowWorld = 0;

                Insert(modalMySettings);
            }
            else
            {
                modalMySettings.ShowEuropa = 0;
                modalMySettings.ShowAsia = 0;
                modalMySettings.ShowNortAmerica = 0;
                modalMySettings.ShowSouthAmerica = 0;
                modalMySettings.ShowAfrica = 0;
                modalMySettings.ShowAustralia = 0;
                modalMySettings.ShowAntartica = 0;
                modalMySettings.ShowWorld = 0;

                Update(modalMySettings);
            }

            // Every nickname is kept, but its confirmation flag goes back to 0.
            List<ConquerTheWorld.Models.NickNames> nickNames = NickNames_All();

            foreach(NickNames nickNames1 in nickNames)
            {
                nickNames1.NNIsConfirm = 0;
                Update(nickNames1);
            }

            // Also resets the matching static App fields, giving ListNickName a new empty list and
            // clearing Nckname, so in-memory state matches the tables.
            App.ListNickName = new List<NickNames>();
            App.Nckname = "";

            return res;
        }

        /// <summary>
        /// The class does not implement IDisposable, so a using statement will not call this;
        /// callers must call it themselves.
        /// </summary>
        public void Dispose()
        {
            _sqliteconnection.Dispose();
        }

        #endregion

        #region Country

        /// <summary>
        /// Returns only rows with CIsActive == 1, sorted by CName; an empty list when none match
        /// and null on an error.
        /// </summary>
        public List<ConquerTheWorld.Models.Country> Country_All()
        {
            List<ConquerTheWorld.Models.Country> List = null;

            try
            {
                List = this._sqliteconnection.Table<ConquerTheWorld.Models.Country>().Where(x => x.CIsActive == 1).OrderBy(x => x.CName).ToList();
            }
            catch
            {

            }
            
            return List;
        }

        /// <summary>
        /// Same filter as Country_All plus CIsOur == 1, sorted by name.
        /// </summary>
        public List<ConquerTheWorld.Models.Country> Country_MyAll()
        {
            List<ConquerTheWorld.Models.Country> List = null;

            try 
            {
                List = this._sqliteconnection.Table<ConquerTheWorld.Models.Country>().Where(x => x.CIsOur == 1 && x.CIsActive == 1).OrderBy(x => x.CName).ToList();
            }
            catch
            {

            }

            return List;
        }

        /// <summary>
        /// Unlike the other lists, this one is sorted by CFirst, not by name.
        /// </summary>
        public List<ConquerTheWorld.Models.Country> Country_ByCContinent(int CContinent)
        {
            List<ConquerTheWorld.Models.Country> List = null;

            try 
            {
                List = this._sqliteconnection.Table<ConquerTheWorld.Models.Country>().Where(x => x.CIsActive == 1 && x.CContinent == CContinent).OrderBy(x => x.CFirst).ToList();
            }
            catch
            {

            }

            return List;
        }

        /// <summary>
        /// No active filter and no try block, so it can return an inactive country, returns null on
        /// no match, and lets database errors reach the caller.
        /// </summary>
        public ConquerTheWorld.Models.Country Country_ByID(int id)
        {
            return this._sqliteconnection.Table<ConquerTheWorld.Models.Country>().Where(x => x.ID == id).FirstOrDefault();
        }

        /// <summary>
        /// Exact match on CName with no active filter; null when no country has that name.
        /// </summary>
        public ConquerTheWorld.Models.Country Country_ByName(string cName)
        {
            return this._sqliteconnection.Table<ConquerTheWorld.Models.Country>().Where(x => x.CName == cName).FirstOrDefault();
        }

        #endregion

        #region CountryLastUpgrade

        /// <summary>
        /// Returns only the first row, with no ordering; null when the table is empty or the read
        /// fails.
        /// </summary>
        public ConquerTheWorld.Models.CountryLastUpgrade CountryLastUpgrade_Get()
        {
            ConquerTheWorld.Models.CountryLastUpgrade countryLastUpgrade = null;

            try
            {
                countryLastUpgrade = this._sqliteconnection.Table<ConquerTheWorld.Models.CountryLastUpgrade>().FirstOrDefault();
            }
            catch
            {
            }

            return countryLastUpgrade;
        }

        /// <summary>
        /// Returns the number of rows removed, which is 0 both for an empty table and on an error.
        /// </summary>
        public int CountryLastUpgrade_DeleteAll()
        {
            int res = 0;

            try
            {
                res = this._sqliteconnection.DeleteAll<ConquerTheWorld.Models.CountryLastUpgrade>();
            }
            catch
            {
            }

            return res;
        }

        #endregion

        #region NeighborCountry

        /// <summary>
        /// A neighbor link counts from either side, so rows where the country is CID come first,
        /// followed by rows where it is NCID. For example, row (CID 3, NCID 7) is returned for both
        /// 3 and 7, and callers must check which column holds the other country. A row with CID and
        /// NCID both equal to the id appears twice.
        /// </summary>
        public List<ConquerTheWorld.Models.NeighborCountry> NeighborCountry_ByCID(int countryid)
        {
            List<ConquerTheWorld.Models.NeighborCountry> List = new List<ConquerTheWorld.Models.NeighborCountry>();

            List<ConquerTheWorld.Models.NeighborCountry> List1 = this._sqliteconnection.Table<ConquerTheWorld.Models.NeighborCountry>().Where(x => x.CID == countryid).ToList();

            foreach (ConquerTheWorld.Models.NeighborCountry item in List1)
            {
                List.Add(item);
            }

            List<ConquerTheWorld.Models.NeighborCountry> List2 = this._sqliteconnection.Table<ConquerTheWorld.Models.NeighborCountry>().Where(x => x.NCID == countryid).ToList();

            foreach (ConquerTheWorld.Models.NeighborCountry item in List2)
            {
                List.Add(item);
            }

            return List;
        }

        /// <summary>
        /// Tries (countryid, ncountryid) first and then the reversed pair, so argument order does
        /// not matter; null when neither row exists.
        /// </summary>
        public ConquerTheWorld.Models.NeighborCountry NeighborCountry_ByCIDandNCID(int countryid, int ncountryid)
        {
            ConquerTheWorld.Models.NeighborCountry res = this._sqliteconnection.Table<ConquerTheWorld.Models.NeighborCountry>().Where(x => x.CID == countryid && x.NCID == ncountryid).FirstOrDefault();

            if (res == null)
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.NeighborCountry>().Where(x => x.CID == ncountryid && x.NCID == countryid).FirstOrDefault();
            }

            return res;
        }

        #endregion

        #region MyProfile

        /// <summary>
        /// First row only; after ClearAllTable this is null until a profile is inserted.
        /// </summary>
        public ConquerTheWorld.Models.MyProfile MyProfile_Get()
        {
            ConquerTheWorld.Models.MyProfile modalMyProfile = null;

            try
            {
                modalMyProfile = this._sqliteconnection.Table<ConquerTheWorld.Models.MyProfile>().FirstOrDefault();
            }
            catch
            {
            }

            return modalMyProfile;
        }

        #endregion

        #region MySettings

        /// <summary>
        /// First row only; ClearAllTable makes sure a row exists afterwards, so null here usually
        /// means a fresh database or a failed read.
        /// </summary>
        public ConquerTheWorld.Models.MySettings MySettings_Get()
        {
            ConquerTheWorld.Models.MySettings modalMySettings = null;

            try
            {
                modalMySettings = this._sqliteconnection.Table<Models.MySettings>().FirstOrDefault();
            }
            catch
            {
            }

            return modalMySettings;
        }

        #endregion

        #region Wars

        /// <summary>
        /// Looks up a war by its ID; null when none matches or the read fails.
        /// </summary>
        public ConquerTheWorld.Models.Wars Wars_Get(int id)
        {
            ConquerTheWorld.Models.Wars res = null;

            try
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.Wars>().Where(x => x.ID == id).FirstOrDefault();
            }
            catch
            {
            }

            return res;
        }

        /// <summary>
        /// Of all wars with this WCID, returns the one with the highest ID.
        /// </summary>
        public ConquerTheWorld.Models.Wars Wars_GetByWCID(int WCID)
        {
            ConquerTheWorld.Models.Wars res = null;

            try
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.Wars>().Where(x => x.WCID == WCID).OrderByDescending(x => x.ID).FirstOrDefault();
            }
            catch
            {
            }

            return res;
        }

        /// <summary>
        /// Returns the war with the highest ID across the whole table, or null when there are no
        /// wars.
        /// </summary>
        public ConquerTheWorld.Models.Wars Wars_GetLast()
        {
            ConquerTheWorld.Models.Wars res = null;

            try
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.Wars>().OrderByDescending(x => x.ID).FirstOrDefault();
            }
            catch
            {
            }

            return res;
        }

        /// <summary>
        /// All wars sorted by descending ID, so the highest ID comes first.
        /// </summary>
        public List<ConquerTheWorld.Models.Wars> Wars_All()
        {
            List<ConquerTheWorld.Models.Wars> res = null;

            try
            {
                 res = this._sqliteconnection.Table<ConquerTheWorld.Models.Wars>().OrderByDescending(x => x.ID).ToList();
            }
            catch
            {
            }

            return res;
        }

        /// <summary>
        /// WState is compared as an exact string, and the list has no defined order.
        /// </summary>
        public List<ConquerTheWorld.Models.Wars> Wars_GetByWCIDandWState(int wcid, string wstate)
        {
            List<ConquerTheWorld.Models.Wars> res = null;

            try
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.Wars>().Where(x => x.WCID == wcid && x.WState == wstate).ToList();
            }
            catch
            {
            }

            return res;
        }

        #endregion

        #region WinCountry

        /// <summary>
        /// All WinCountry rows recorded for the war, with no ordering.
        /// </summary>
        public List<ConquerTheWorld.Models.WinCountry> WinCountry_GetByWarID(int warid)
        {
            List<ConquerTheWorld.Models.WinCountry> res = null;

            try
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.WinCountry>().Where(x => x.WarID == warid).ToList();
            }
            catch
            {

            }

            return res;
        }

        /// <summary>
        /// First match for the war and country pair, or null.
        /// </summary>
        public ConquerTheWorld.Models.WinCountry WinCountry_GetByWarIDandWCID(int warid, int wcid)
        {
            ConquerTheWorld.Models.WinCountry res = null;

            try
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.WinCountry>().Where(x => x.WarID == warid && x.WCID == wcid).FirstOrDefault();
            }
            catch
            {

            }

            return res;
        }
        #endregion

        #region Lose Country

        /// <summary>
        /// completed is compared with LIsComplete, so 1 gives finished rows and 0 gives open ones.
        /// </summary>
        public List<ConquerTheWorld.Models.LoseCountry> LoseCountry_All(int completed)
        {
            List<ConquerTheWorld.Models.LoseCountry> res = null;

            try
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.LoseCountry>().Where(x => x.LIsComplete == completed).ToList();
            }
            catch
            {

            }

            return res;
        }

        /// <summary>
        /// All loss rows for one war, with no ordering.
        /// </summary>
        public List<ConquerTheWorld.Models.LoseCountry> LoseCountry_GetByWarID(int warid)
        {
            List<ConquerTheWorld.Models.LoseCountry> res = null;

            try
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.LoseCountry>().Where(x => x.WarID == warid).ToList();
            }
            catch
            {

            }

            return res;
        }

        /// <summary>
        /// Sums LCount from the newest row (highest ID) backwards and stops at the first row with
        /// LIsComplete == 1. For example, IDs 5 (LCount 2), 4 (LCount 3), 3 (complete), 2 (LCount
        /// 4) give 2 + 3 = 5. The result is 0 when the newest row is complete, when there are no
        /// rows, or on an error.
        /// </summary>
        public int LoseCountry_TotalByLCID(int lcid)
        {
            int res = 0;

            try 
            {
                List<ConquerTheWorld.Models.LoseCountry> List = this._sqliteconnection.Table<ConquerTheWorld.Models.LoseCountry>().Where(x => x.LCID == lcid).OrderByDescending(x => x.ID).ToList();

                foreach (ConquerTheWorld.Models.LoseCountry modal in List)
                {
                    if (modal.LIsComplete == 1)
                    {
                        break;
                    }
                    res = res + modal.LCount;
                }
            }
            catch
            {

            }

            return res;
        }

        /// <summary>
        /// First loss row for the war and country pair, or null.
        /// </summary>
        public ConquerTheWorld.Models.LoseCountry LoseCountry_GetByWarIDandLCID(int warid, int lcid)
        {
            ConquerTheWorld.Models.LoseCountry res = null;

            try
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.LoseCountry>().Where(x => x.WarID == warid && x.LCID == lcid).FirstOrDefault();
            }
            catch
            {

            }

            return res;
        }
        #endregion

        #region Road Map
        /// <summary>
        /// Has three modes. With skip and take both 0 it returns every row of the war, completed
        /// ones included, sorted by ID. Otherwise it returns only rows with RMIsCompleted == 0,
        /// paged with Skip and Take. For example, skip 10 and take 5 give up to 5 open rows after
        /// the first 10, and skip 0 with take 5 gives the first 5 open rows.
        /// </summary>
        public List<ConquerTheWorld.Models.RoadMap> RoadMap_GetByWarID(int warid, int skip, int take)
        {
            List<ConquerTheWorld.Models.RoadMap> res = null;

            try
            {
                if (take == 0 && skip == 0)
                {
                    res = this._sqliteconnection.Table<ConquerTheWorld.Models.RoadMap>().Where(x => (x.WarID == warid)).OrderBy(x => x.ID).ToList();
                }
                else if (skip != 0)
                {
                    res = this._sqliteconnection.Table<ConquerTheWorld.Models.RoadMap>().Where(x => (x.WarID == warid && x.RMIsCompleted == 0)).Skip(skip).Take(take).OrderBy(x => x.ID).ToList();
                }
                else
                {
                    res = this._sqliteconnection.Table<ConquerTheWorld.Models.RoadMap>().Where(x => (x.WarID == warid && x.RMIsCompleted == 0)).Take(take).OrderBy(x => x.ID).ToList();
                }
            }
            catch
            {

            }

            return res;
        }

        /// <summary>
        /// Looks up a single roadmap step by ID; null when none matches or the read fails.
        /// </summary>
        public ConquerTheWorld.Models.RoadMap RoadMap_GetByID(int id)
        {
            ConquerTheWorld.Models.RoadMap res = null;

            try
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.RoadMap>().Where(x => (x.ID == id)).FirstOrDefault();
            }
            catch
            {

            }

            return res;
        }

        /// <summary>
        /// Clears the roadmap table but keeps it; returns the number of rows removed, or 0 on an
        /// error.
        /// </summary>
        public int RoadMap_DeleteAll()
        {
            int res = 0;

            try
            {
                res = this._sqliteconnection.DeleteAll<RoadMap>();
            }
            catch
            {

            }

            return res;
        }

        #endregion Road Map

        #region FriendCountry

        /// <summary>
        /// Matches the pair CountryID and FCID, not a primary key; exceptions propagate and a
        /// missing pair gives null.
        /// </summary>
        public ConquerTheWorld.Models.FriendCountry FriendCountry_ByID(int countryid, int fcid)
        {
            return this._sqliteconnection.Table<ConquerTheWorld.Models.FriendCountry>().Where(x => x.CountryID == countryid && x.FCID == fcid).FirstOrDefault();
        }

        /// <summary>
        /// Every friend row, sorted by CountryID in descending order; ClearAllTable relies on this
        /// to find rows to reset.
        /// </summary>
        public List<ConquerTheWorld.Models.FriendCountry> FriendCountry_All()
        {
            List<ConquerTheWorld.Models.FriendCountry> List = null;

            try
            {
                List = this._sqliteconnection.Table<ConquerTheWorld.Models.FriendCountry>().OrderByDescending(x => x.CountryID).ToList();
            }
            catch
            {
            }

            return List;
        }

        /// <summary>
        /// Gives the same result as the two-argument overload called with FCIsOur 0, sorted by
        /// FCIDIndex.
        /// </summary>
        public List<ConquerTheWorld.Models.FriendCountry> FriendCountry_ByCountryID(int countryid)
        {
            List<ConquerTheWorld.Models.FriendCountry> List = null;

            try
            {
                List = this._sqliteconnection.Table<ConquerTheWorld.Models.FriendCountry>().Where(x => x.CountryID == countryid && x.FCIsOur == 0).OrderBy(x => x.FCIDIndex).ToList();
            }
            catch
            {
            }

            return List;
        }

        /// <summary>
        /// Filters on any FCIsOur value the caller passes, sorted by FCIDIndex.
        /// </summary>
        public List<ConquerTheWorld.Models.FriendCountry> FriendCountry_ByCountryID(int countryid, int FCIsOur)
        {
            List<ConquerTheWorld.Models.FriendCountry> List = null;

            try
            {
                List = this._sqliteconnection.Table<ConquerTheWorld.Models.FriendCountry>().Where(x => x.CountryID == countryid && x.FCIsOur == FCIsOur).OrderBy(x => x.FCIDIndex).ToList();
            }
            catch
            {
            }

            return List;
        }

        #endregion

        #region Local Notifications

        /// <summary>
        /// All notifications in ID order; null on an error.
        /// </summary>
        public List<ConquerTheWorld.Models.LocalNotifications> LocalNotifications_All()
        {
            List<ConquerTheWorld.Models.LocalNotifications> List = null;

            try
            {
                List = this._sqliteconnection.Table<ConquerTheWorld.Models.LocalNotifications>().OrderBy(x => x.ID).ToList();
            }
            catch
            {
            }

            return List;
        }

        /// <summary>
        /// LNProcessType is matched as an exact string, sorted by ID.
        /// </summary>
        public List<ConquerTheWorld.Models.LocalNotifications> LocalNotifications_ByLNProcessType(string LNProcessType)
        {
            List<ConquerTheWorld.Models.LocalNotifications> List = null;

            try
            {
                List = this._sqliteconnection.Table<ConquerTheWorld.Models.LocalNotifications>().Where(x => x.LNProcessType == LNProcessType).OrderBy(x => x.ID).ToList();
            }
            catch
            {
            }

            return List;
        }

        /// <summary>
        /// Has no try block; returns the first row matching both the process ID and the type, or
        /// null.
        /// </summary>
        public ConquerTheWorld.Models.LocalNotifications LocalNotifications_ByLNProcessID(int LNProcessID, string LNProcessType)
        {            
            return this._sqliteconnection.Table<ConquerTheWorld.Models.LocalNotifications>().Where(x => x.LNProcessID == LNProcessID && x.LNProcessType == LNProcessType).FirstOrDefault();
        }

        #endregion

        #region Riots
        /// <summary>
        /// RState "0" and "1" run the same filtered query; any other value, null included, returns
        /// every riot. The result is sorted by ID.
        /// </summary>
        public List<ConquerTheWorld.Models.Riots> Riots_All(string RState)
        {
            List<ConquerTheWorld.Models.Riots> List = null;
            try
            {
                if (RState == "0")
                {
                    List = this._sqliteconnection.Table<ConquerTheWorld.Models.Riots>().Where(x => x.RState == RState).OrderBy(x => x.ID).ToList();
                }
                else if (RState == "1")
                {
                    List = this._sqliteconnection.Table<ConquerTheWorld.Models.Riots>().Where(x => x.RState == RState).OrderBy(x => x.ID).ToList();
                }
                else
                {
                    List = this._sqliteconnection.Table<ConquerTheWorld.Models.Riots>().OrderBy(x => x.ID).ToList();
                }                
            }
            catch
            {
            }

            return List;
        }

        /// <summary>
        /// Uses the same RState rule as Riots_All but has no try block; null when no row matches.
        /// </summary>
        public ConquerTheWorld.Models.Riots Riots_ByID(int ID, string RState)
        {
            ConquerTheWorld.Models.Riots res = null;

            if (RState == "0")
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.Riots>().Where(x => x.ID == ID && x.RState == RState).FirstOrDefault();
            }
            else if (RState == "1")
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.Riots>().Where(x => x.ID == ID && x.RState == RState).FirstOrDefault();
            }
            else
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.Riots>().Where(x => x.ID == ID).FirstOrDefault();
            }

            return res;
        }

        /// <summary>
        /// Without an ORDER BY, SQLite does not fix which row comes first when a country has
        /// several riots in the same state.
        /// </summary>
        public ConquerTheWorld.Models.Riots Riots_ByRCountryID(int RCountryID, string RState)
        {
            ConquerTheWorld.Models.Riots res = null;

            if (RState == "0")
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.Riots>().Where(x => x.RCountryID == RCountryID && x.RState == RState).FirstOrDefault();
            }
            else if (RState == "1")
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.Riots>().Where(x => x.RCountryID == RCountryID && x.RState == RState).FirstOrDefault();
            }
            else
            {
                res = this._sqliteconnection.Table<ConquerTheWorld.Models.Riots>().Where(x => x.RCountryID == RCountryID).FirstOrDefault();
            }

            return res;
        }
        #endregion

        #region NickNames

        /// <summary>
        /// Every nickname row, unordered; ClearAllTable walks this list to reset the confirmation
        /// flags.
        /// </summary>
        public List<ConquerTheWorld.Models.NickNames> NickNames_All()
        {
            List<ConquerTheWorld.Models.NickNames> List = null;
            try
            {
                List = this._sqliteconnection.Table<ConquerTheWorld.Models.NickNames>().ToList();
            }
            catch
            {
            }

            return List;
        }

        /// <summary>
        /// Filters by the confirmation flag that ClearAllTable sets back to 0.
        /// </summary>
        public List<ConquerTheWorld.Models.NickNames> NickNames_ByNNIsConfirm(int NNIsConfirm)
        {
            List<ConquerTheWorld.Models.NickNames> List = null;
            try
            {
                List = this._sqliteconnection.Table<ConquerTheWorld.Models.NickNames>().Where(x => x.NNIsConfirm == NNIsConfirm).ToList();
            }
            catch
            {
            }
            
            return List;
        }

        /// <summary>
        /// Exact name match with no try block; null when the name is absent.
        /// </summary>
        public ConquerTheWorld.Models.NickNames NickNames_ByNNName(string NNName)
        {
            return this._sqliteconnection.Table<ConquerTheWorld.Models.NickNames>().Where(x => x.NNName == NNName).FirstOrDefault();
        }

        #endregion

        #region Daily Process

        /// <summary>
        /// First row only; null after ClearAllTable until a new daily row is inserted.
        /// </summary>
        public ConquerTheWorld.Models.DailyProcess DailyProcess_Get()
        {
            ConquerTheWorld.Models.DailyProcess dailyProcess = null;

            try
            {
                dailyProcess = this._sqliteconnection.Table<ConquerTheWorld.Models.DailyProcess>().FirstOrDefault();
            }
            catch
            {
            }

            return dailyProcess;
        }
        #endregion
    }
}
