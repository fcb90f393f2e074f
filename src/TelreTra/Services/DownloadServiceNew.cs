/*
 * Fetches map blobs over HTTP, either into memory or onto disk, resolving relative blob URLs
 * against the map server URL from preferences and a per-map-type files path. Both public methods
 * resolve the address through BlobUriAsync first. The file variant streams the body through a
 * temporary file and reports percent progress. One static HttpClient is shared by every instance.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TelreTra.Interfaces;
using Xamarin.Essentials;

namespace TelreTra.Services
{
	public class DownloadServiceNew : IDownloadServiceNew
	{
		private static readonly HttpClient Client = new HttpClient();

		private byte[] _blankTile;

		private IMapTypeService _mapTypeService;

		public DownloadServiceNew(IMapTypeService mapTypeService)
		{
			this._mapTypeService = mapTypeService;
		}

		/// <summary>
		/// A blob URL that is not absolute is taken within the map type's files, whose base is
		/// itself taken within the map server's.
		/// </summary>
		private async Task<Uri> BlobUriAsync(string blobUrl, int mapTypeId)
		{
			if (Uri.TryCreate(blobUrl, UriKind.Absolute, out var absolute))
				return absolute;
			var server = new Uri(Preferences.Get(OMN3.Const.Settings.MapServerUrl, "").TrimEnd('/') + "/");
			var files = new Uri(server, await _mapTypeService.Files1Async(mapTypeId));
			return new Uri(files, blobUrl);
		}

		public async Task<byte[]> GetBlobAsBytesAsync(string blobUrl, int mapTypeId, CancellationToken cancellationToken = default(CancellationToken))
		{
			return await Client.GetByteArrayAsync(await BlobUriAsync(blobUrl, mapTypeId), cancellationToken);
		}

		/// <summary>
		/// The blob is written beside the file and moved into place once whole, so a failed or
		/// cancelled download leaves no file behind; cancelling throws OperationCanceledException.
		/// </summary>
		public async Task<bool> GetBlobAsFileAsync(string blobUrl, string fileName, int mapTypeId, bool forceDownload, FileDownloadProgress fileDownloadProgress = null, CancellationToken cancellationToken = default(CancellationToken))
		{
			// An existing file counts as success with no request unless a download is forced.
			if (File.Exists(fileName) && !forceDownload)
				return true;

			var uri = await BlobUriAsync(blobUrl, mapTypeId);
			var partFile = fileName + ".part";
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
			try
			{
				// Reading only the headers lets the body be streamed in chunks instead of buffered
				// whole.
				using (var response = await Client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancellationToken))
				{
					if (!response.IsSuccessStatusCode)
						return false;

					long? length = response.Content.Headers.ContentLength;
					using (var source = await response.Content.ReadAsStreamAsync(cancellationToken))
					using (var target = File.Create(partFile))
					{
						var buffer = new byte[81920];
						long done = 0;
						int read;
						while ((read = await source.ReadAsync(buffer, 0, buffer.Length, cancellationToken)) > 0)
						{
							await target.WriteAsync(buffer, 0, read, cancellationToken);
							done += read;
							// Progress is reported only when Content-Length is known and positive;
							// 40960 of 163840 bytes reports 25.
							if (fileDownloadProgress != null && length > 0)
								await fileDownloadProgress(blobUrl, 100f * done / length.Value);
						}
					}
				}

				// Overwriting lets a forced download replace the existing file.
				File.Move(partFile, fileName, true);
				return true;
			}
			catch (HttpRequestException)
			{
				return false;
			}
			finally
			{
				// After a successful move the temporary file is gone, and File.Delete does not
				// throw for a missing file.
				File.Delete(partFile);
			}
		}
	}
}
