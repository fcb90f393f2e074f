/*
 * Opens SQLite connections, either to a given path or to the catalogue's database file.
 */
using SQLite;

namespace OMN2.Services
{
    /// <summary>
    /// Connections to the catalogue's database.
    /// </summary>
    public static class DatabaseService
    {
        public static void CreateEmptyDatabaseIfNotExists(string aPath)
        {
            // Opening creates a missing file; disposing at once leaves no connection open.
            new SQLiteConnection(aPath).Dispose();
        }

        public static SQLiteConnection CreateConnection()
        {
            return new SQLiteConnection(Catalog.Instance.database);
        }
    }
}
