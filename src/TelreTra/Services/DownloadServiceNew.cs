using TelreTra.Services;
using TelreTra.Interfaces;

namespace TelreTra.Services
{
	public class DownloadServiceNew : IDownloadServiceNew
	{
		private byte[] _blankTile;

		private IMapTypeService _mapTypeService;

		public DownloadServiceNew()
		{
			// Throws InvalidCastException when SnapShot is not an OmnConfiguration.
			OmnConfiguration configuration = (OmnConfiguration)App.MainHostApplication.SnapShot;
			// Read once here, so later snapshot changes are not picked up.
			this._mapTypeService = configuration.MapTypeSvc;
		}
	}
}
