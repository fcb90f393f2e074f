namespace TelreTra.DataObject
{
    public static class AppEnvironment
    {
        /// <summary>
        /// The journal mode of a tile store while it is written.
        /// </summary>
        public const string JournalMode = "TRUNCATE";
    }
}
