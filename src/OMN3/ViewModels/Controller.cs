using RENVAVAN.ViewModels;

namespace OMN3.ViewModels
{
    /// <summary>
    /// The GPX manager's state: the map its files are shown on, and the folder opened in it.
    /// </summary>
    public static class Controller
    {
        public static GMMapView CurrentMapView { get; } = new GMMapView();

        /// <summary>
        /// The file the map is centred on.
        /// </summary>
        public static BaseGpxFile SelectedBaseGpx => CurrentMapView.CenteredGpx;

        /// <summary>
        /// The folder opened in the manager; null at the top level.
        /// </summary>
        public static GpxFolder CurrentOpenFolder { get; set; }
    }
}
