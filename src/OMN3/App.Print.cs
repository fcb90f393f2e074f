using System.Collections.Generic;
using System.IO;
using OMN3.Interfaces;
using OMN3.Map;
using OMN3.Services;
using TelreTra.Map;
using Xamarin.Forms;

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
        /// The routes drawn on map images, and the active one drawn over them.
        /// </summary>
        public static List<MapLine> LongRoutes { get; } = new List<MapLine>();
        public static List<MapLine> ActiveArc { get; } = new List<MapLine>();

        /// <summary>
        /// The size of the map on the screen.
        /// </summary>
        public static Size MapScreenDimensions { get; set; } = new Size(1920, 1200);

        /// <summary>
        /// The logo drawn on map images; the print's map's cartographer's.
        /// </summary>
        public static Stream LogoImage { get; set; } = Stream.Null;
    }
}
