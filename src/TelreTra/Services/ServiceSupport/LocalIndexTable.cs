using SQLite;

namespace TelreTra.Services.ServiceSupport
{
    /// <summary>
    /// Whether a tile store holds its index table.
    /// </summary>
    public static class LocalIndexTable
    {
        public static bool TableExists(SQLiteConnection connection) => connection.GetTableInfo("DbIndex").Count > 0;
    }
}
