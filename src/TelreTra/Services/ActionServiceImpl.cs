using System.Net.Http;
using System.Net.NetworkInformation;
using Foundation;
using Newtonsoft.Json;
using ALVATIA.Map;
using OMN3.Download;
using OMN3.Renderer.Map;
using OMN3.Services;
using OMN3Core.Domain.Interfaces.Services;
using OMN3Core.Domain.Interfaces.Services.Tile;
using OMN3Core.Domain.MetaModels;
using OMN3Core.Enums;
using OMN3Core.Managers;
using TelreTra.Map;
using OMN3Core.Shared;
using TelreTra.Utils;
using Xamarin.Essentials;

namespace TelreTra.Services
{
#pragma warning disable CS0612

	/// <summary>
	/// IActionService implementation whose members do nothing here. CS0612 is suppressed so that
	/// obsolete members can be referenced without warnings.
	/// </summary>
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
