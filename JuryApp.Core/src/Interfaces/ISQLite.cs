/*
 * Supplies a sqlite-net SQLiteAsyncConnection for local data access.
 */
using SQLite;

namespace JuryApp.Core.Interfaces
{
   public interface ISQLite
    {
        SQLiteAsyncConnection GetConnection();
    }
}
