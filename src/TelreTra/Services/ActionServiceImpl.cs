/*
 * Implements the action service interface with members that do nothing when called: stopping,
 * updating a content title and text, and reporting that nothing is queued or downloading.
 */
using System.Net.Http;
using System.Net.NetworkInformation;
using Foundation;
using Newtonsoft.Json;
using ALVATIA.Map;
using TelreTra.Map;
using TelreTra.Utils;
using Xamarin.Essentials;

namespace TelreTra.Services
{
#pragma warning disable CS0612

	public class ActionServiceImpl : Interfaces.IActionService
	{
		public void Stop()
		{
		}

		public void UpdateMessage(string aContentTitle, string aContentText)
		{
		}

		public void NothingQueuedOrDownloading(bool force = false)
		{

		}

#pragma warning restore CS0612
	}
}
