/*
 * Gives callers a new SQLite connection on each call, to a file whose path joins the personal
 * folder and App.DbName.
 */
using System;
using System.IO;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(ConquerTheWorld.Droid.SQLiteDroid))]
namespace ConquerTheWorld.Droid
{
    /// <summary>
    /// The game's database file App.DbName in the personal folder.
    /// </summary>
    public class SQLiteDroid : ConquerTheWorld.Helper.ISQLiteConnection
    {
        public SQLiteConnection GetConnection()
        {
            // SpecialFolderOption.Create makes the folder if it is missing, so opening the
            // database file does not fail for lack of a directory.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), App.DbName);
            return new SQLiteConnection(path);
        }
    }
}
