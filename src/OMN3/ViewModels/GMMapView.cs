using System.Collections.ObjectModel;
using System.Linq;
using ALVATIA.Map;
using RENVAVAN.ViewModels;

namespace OMN3.ViewModels
{
    /// <summary>
    /// The GPX manager's files on the map: a file is shown when its document is loaded
    /// (GPXManager.GPXS) and marked ShowOnMap, which the map draws.
    /// </summary>
    public class GMMapView
    {
        /// <summary>
        /// The item selected on the map.
        /// </summary>
        public object SelectedItem { get; set; }

        /// <summary>
        /// The file the map follows; null when it follows none.
        /// </summary>
        public BaseGpxFile CenteredGpx { get; set; }

        public bool MovementLocked { get; private set; }

        public bool ZoomLocked { get; private set; }

        public ObservableCollection<MapGpxItem> MapGPXItems { get; } = new ObservableCollection<MapGpxItem>();

        public void LockMovementOnGpx(bool aLock)
        {
            MovementLocked = aLock;
        }

        public void LockZoomOnGpx(bool aLock)
        {
            ZoomLocked = aLock;
        }

        public void UnSelectCurrentPoint()
        {
            GPXManager.UnSelectAllWaypoints();
            if (SelectedItem is Waypoint)
                SelectedItem = null;
        }

        public void UnSelectCurrentGpx()
        {
            if (SelectedItem is BaseGpxFile)
                SelectedItem = null;
        }

        public void ShowGpxFileOnMap(BaseGpxFile aFile)
        {
            var gpx = aFile.Gpx;
            if (!GPXManager.GPXS.Contains(gpx))
                GPXManager.GPXS.Add(gpx);
            gpx.ShowOnMap = true;
            if (!MapGPXItems.Any(x => x.Gpx == aFile))
                MapGPXItems.Add(new MapGpxItem(aFile));
        }

        /// <summary>
        /// Shows the file on the map, or takes it off, as its ShowOnMap says.
        /// </summary>
        public void AddOrRemoveGpx(BaseGpxFile aFile)
        {
            if (aFile == null)
                return;
            if (aFile.ShowOnMap)
            {
                ShowGpxFileOnMap(aFile);
                return;
            }
            aFile.Gpx.ShowOnMap = false;
            foreach (var item in MapGPXItems.Where(x => x.Gpx == aFile).ToList())
                MapGPXItems.Remove(item);
        }
    }

    /// <summary>
    /// A file shown on the map.
    /// </summary>
    public class MapGpxItem
    {
        public MapGpxItem(BaseGpxFile aGpx)
        {
            Gpx = aGpx;
        }

        public BaseGpxFile Gpx { get; }
    }
}
