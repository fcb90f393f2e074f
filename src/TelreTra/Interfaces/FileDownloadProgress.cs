using System.Threading.Tasks;

namespace TelreTra.Interfaces
{
    /// <summary>
    /// Reports how far the download of a blob has got, in percent.
    /// </summary>
    public delegate Task FileDownloadProgress(string blobUrl, float pct);
}
