/*
 * Declares how a blob URL tied to a map type id is fetched, either into memory as bytes or into a
 * named file.
 */
using System.Threading;
using System.Threading.Tasks;

namespace TelreTra.Interfaces {
    public interface IDownloadServiceNew {
        /// <summary>
        /// Callers that omit the token get the default one, which can never be cancelled.
        /// </summary>
        Task<byte[]> GetBlobAsBytesAsync (string blobUrl, int mapTypeId, CancellationToken cancellationToken = default (CancellationToken));
        Task<bool> GetBlobAsFileAsync (string blobUrl, string fileName, int mapTypeId, bool forceDownload, FileDownloadProgress fileDownloadProgress = null, CancellationToken cancellationToken = default (CancellationToken));
    }
}
