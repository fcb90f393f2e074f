/*
 * Adds cancellable download helpers for two web client types. Each one registers the token so that
 * cancelling it calls CancelAsync on the client, awaits the byte download, and disposes the
 * registration when the download ends or fails.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TelreTra.Services
{
	public static class WebClientExtensions
	{
		public static async Task<byte[]> DownloadDataTaskAsyncFast(this OMN3.Download.PatientWebClientFast webClient, string address, CancellationToken cancellationToken)
		{
			// Disposing the registration after the await means a later cancel of the same token no
			// longer reaches this client.
			using (cancellationToken.Register(() => webClient.CancelAsync()))
				return await webClient.DownloadDataTaskAsync(address);
		}

		public static async Task<byte[]> DownloadDataTaskAsyncSlow(this OMN3.Download.PatientWebClientSlow webClient, string address, CancellationToken cancellationToken)
		{
			using (cancellationToken.Register(() => webClient.CancelAsync()))
				return await webClient.DownloadDataTaskAsync(address);
		}
	}
}
