using TelreTra.Interfaces;

namespace TelreTra.Map.Connectivity
{
    /// <summary>
    /// Starts the downloads the My Maps service has waiting, and holds the map types and the
    /// downloader they use.
    /// </summary>
    public class CoordinadorDescargas
    {
        public static CoordinadorDescargas Current { get; } = new CoordinadorDescargas();

        public IMyMapsService MyMaps { get; set; }

        public IMapTypeService MapTypes { get; set; }

        public IDownloadServiceNew MapDownloader { get; set; }

        /// <summary>
        /// Downloads the next map queued or left partly downloaded, if there is one.
        /// </summary>
        public async void IniciarDescargas()
        {
            var map = await MyMaps.GetMapForDownloadAsync();
            if (map != null)
            {
                await MyMaps.DownloadAsync(map);
            }
        }
    }
}
