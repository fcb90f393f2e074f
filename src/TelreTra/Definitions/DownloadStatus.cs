namespace TelreTra.Definitions
{
    /// <summary>
    /// How far the tile stores of a map are downloaded.
    /// </summary>
    public enum DownloadStatus
    {
        NOT_DOWNLOAD,
        IN_PROGRESS,
        DONE
    }
}
