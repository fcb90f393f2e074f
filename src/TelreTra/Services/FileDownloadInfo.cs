using TelreTra.DataObject;

namespace TelreTra.Services
{
    /// <summary>
    /// What a download URL is asked for: the files or the tiles of a map type, plain or
    /// interpolated (rotated).
    /// </summary>
    public class FileDownloadInfo
    {
        public enum FileType
        {
            Files,
            Tiles
        }

        public FileDownloadInfo(OMN3MapType mapType)
        {
            MapType = mapType;
        }

        public OMN3MapType MapType { get; }
        public FileType WhichFile { get; set; }
        public bool Interpolated { get; set; }
        public int Scale { get; set; }
        public string FileName { get; set; }
    }
}
