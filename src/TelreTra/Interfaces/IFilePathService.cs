namespace TelreTra.Interfaces
{
    /// <summary>
    /// Where the map files are kept.
    /// </summary>
    public interface IFilePathService
    {
        /// <summary>
        /// The tiles folder, with one folder of tile stores per map type.
        /// </summary>
        string TilesPath { get; }
    }
}
