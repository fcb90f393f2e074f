namespace TelreTra.DataObject
{
    /// <summary>
    /// An object marked as a favourite: its category (e.g. "MelvatraIcon"), its name and the file
    /// it came from.
    /// </summary>
    public class FavouriteDb
    {
        public string Category { get; set; }

        public string ObjectName { get; set; }

        public string FilePath { get; set; }
    }
}
