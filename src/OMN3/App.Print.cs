using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ALVATIA.Map;
using OMN2Core.GPX;
using OMN3.Interfaces;
using OMN3.Map;
using OMN3.Services;
using OMN3.Utils;
using TelreTra.Map;
using TelreTra.OGrids;
using Xamarin.Forms;
using static OMN2Core.GPX.GPX11.GPX;

namespace OMN3
{
    /// <summary>
    /// What printing and the map images it draws share.
    /// </summary>
    public partial class App
    {
        public static IPrintService rtbPrinter { get; } = new PrintService();

        /// <summary>
        /// The areas whose map data is held, read from the database on first use.
        /// </summary>
        public static RectangleCollection DbCache { get; set; }

        public static DatabaseCachedMaps DatabaseCachedMaps { get; set; }

        /// <summary>
        /// The GPX files shown on the map.
        /// </summary>
        public static List<ALVATIA.Map.GPX> ShownGpx => GPXs.GetGPXList(null, GPXMatch.Visible);

        /// <summary>
        /// The routes and tracks of the GPX files shown on the map, drawn on map images, and the
        /// selected ones, drawn over them.
        /// </summary>
        public static List<MapLine> LongRoutes => Lines(item => true);
        public static List<MapLine> ActiveArc => Lines(item => item.IsSelected);

        private static List<MapLine> Lines(Func<TreeViewItemBase, bool> which)
        {
            var lines = new List<IEnumerable<Waypoint>>();
            foreach (var gpx in ShownGpx)
            {
                lines.AddRange(gpx.Routes.Where(r => which(r)).Select(r => r.RoutePoints));
                lines.AddRange(gpx.Tracks.Where(t => which(t)).SelectMany(t => t.trkseg.Select(s => s.TrackPoints)));
            }
            return lines.Select(points =>
            {
                var line = new MapLine();
                line.Points.AddRange(points.Select(p => new OPoint(p.lon, p.lat)));
                return line;
            }).ToList();
        }

        /// <summary>
        /// The size of the map on the screen.
        /// </summary>
        public static Size MapScreenDimensions => StaticDataNew.Map is VisualElement map && map.Width > 0 ? new Size(map.Width, map.Height) : new Size(1920, 1200);

        /// <summary>
        /// The logo drawn on map images; the print's map's cartographer's.
        /// </summary>
        public static Stream LogoImage { get; set; } = Stream.Null;
    }
}
