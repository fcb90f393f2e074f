using SQLite;

namespace TelreTra.Services.ServiceSupport
{
    /// <summary>
    /// Whether a tile store holds its tiles table.
    /// </summary>
    public static class LocalTileTable
    {
        public static bool TableExists(SQLiteConnection connection) => connection.GetTableInfo("DbTile").Count > 0;
    }
}
