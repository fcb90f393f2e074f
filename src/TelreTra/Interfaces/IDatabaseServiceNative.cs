namespace TelreTra.Interfaces
{
    /// <summary>
    /// Where the database service keeps a database that arrives as bytes.
    /// </summary>
    public interface IDatabaseServiceNative
    {
        /// <summary>
        /// Keeps the map type and zoom database that the bytes hold.
        /// </summary>
        void SaveBytes(byte[] data);
    }
}
