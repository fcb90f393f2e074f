using System.Linq;
using System.Runtime.CompilerServices;
using ALVATIA.Map;
using OMN2Core.GPX;
using OMN2Core.GPX.GPX11;
using GPX = ALVATIA.Map.GPX;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GEEditorInfoPanel : ContentView
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GEEditorInfoPanel()
        {
            InitializeComponent();
            GPXManager.GPXSelectionEventUpdate += GPXManager_GPXSelectionEventUpdate;
            GPXManager_GPXSelectionEventUpdate();
        }
        /// <summary>
        /// Subscribed to the GPX manager's selection notification: the panel shows the statistics
        /// of the selected item, the node selected in the selected GPX, else that GPX, else the
        /// first selected point (the leg to it).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        async void GPXManager_GPXSelectionEventUpdate()
        {
            var gpx = GPXManager.SelectedGpx;
            Statistics item = (Statistics)Selected(gpx) ?? (Statistics)gpx ?? GPXManager.SelectedWaypoints.FirstOrDefault();
            if (item != null)
                await item.CalculateStats();
            BindingContext = item;
            lblName.Text = (item as TreeViewItemBase)?.name ?? (item as Waypoint)?.name;
            lblDistance.Text = item?.DistanceFormatted;
            lblAscent.Text = item?.AscentFormatted;
            lblDescent.Text = item?.DescentFormatted;
            lblMinHeight.Text = item?.MinHeightFormatted;
            lblMaxHeight.Text = item?.MaxHeightFormatted;
            lblPoints.Text = item == null ? null : PointCount(item).ToString();
            lblTime.Text = item?.EstimatedTimeFormatted;
        }

        /// <summary>
        /// Shows the selected item's statistics again, after it changed.
        /// </summary>
        public void Refresh()
        {
            GPXManager_GPXSelectionEventUpdate();
        }

        /// <summary>
        /// The first selected node under the item, looking at each child before the nodes under it.
        /// </summary>
        static TreeViewItemBase Selected(TreeViewItemBase aItem)
        {
            return aItem?.Children?.Select(x => x.IsSelected ? x : Selected(x)).FirstOrDefault(x => x != null);
        }

        static int PointCount(Statistics aItem)
        {
            switch (aItem)
            {
                case GPX gpx:
                    return gpx.Waypoints.Count + gpx.RoutePoints.Count() + gpx.TrackPoints.Count();
                case Route route:
                    return route.RoutePoints.Count;
                case Track track:
                    return track.trkseg.Sum(x => x.TrackPoints.Count);
                case trkseg segment:
                    return segment.TrackPoints.Count;
                case ALVATIA.Map.Waypoints node:
                    return GPXManager.GPXS.FirstOrDefault(x => x.Id == node.GPX_ID)?.Waypoints.Count ?? 0;
                default:
                    return 1;
            }
        }
    }
}
