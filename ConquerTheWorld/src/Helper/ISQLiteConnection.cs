/*
 * Contract for the SQLiteConnection that SQLiteManager resolves through DependencyService and runs
 * all of its queries on.
 */
using SQLite;

namespace ConquerTheWorld.Helper
{
    public interface ISQLiteConnection
    {
        SQLiteConnection GetConnection();
    }
}
