using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ALVATIA.Grids.GPs;
using OMN2.Search;
using OMN3;
using OMN3.UI;
using OMN3.Utils;
using OMN3.ViewModels;
using Xamarin.Forms;
using Point = NetTopologySuite.Geometries.Point;

namespace OMN2.View
{
    /// <summary>
    /// The main view's state and actions for the find and grid reference pages. UTM references
    /// are read in a zone and hemisphere, such as "30N", written before them or else the last
    /// read.
    /// </summary>
    public class Main
    {
        private static readonly Regex UTMReference = new Regex(@"^(?:(\d{1,2}[NS])\s+)?(\d{5,})\s+(\d{5,})$");
        private static readonly Regex UTMZone = new Regex(@"^(\d{1,2})([NS])$");

        public Main()
        {
            commandManager.Register("showGridRefPop", args => _mapForm.gMDIForm._FindDisplayForm._FindDisplayMainMacView.SetGridRefDisplay());
        }

        public ScreenDecoration _ScreenDecoration { get; } = new ScreenDecoration();

        public ViewCommands commandManager { get; } = new ViewCommands();

        public MapForm _mapForm { get; } = new MapForm();

        public MapView _mapView { get; } = new MapView();

        public bool _displayMouseMove { get; set; }

        public int _PrecisionMeters { get; set; } = 1;

        public int _findReturnState { get; set; }

        /// <summary>
        /// The UTM zone and hemisphere of the last reference read.
        /// </summary>
        public string MGR100kID { get; set; }

        public string ApplicationPath => App.appDir;

        /// <summary>
        /// Closes the page over the find panel.
        /// </summary>
        public async void HideMenu()
        {
            var navigation = Application.Current.MainPage.Navigation;
            if (navigation.ModalStack.Count > 0 && !(navigation.ModalStack.Last() is FindPanelMainMacOS))
                await navigation.PopModalAsync();
        }

        /// <summary>
        /// Closes the pages over the find panel, or over the main page when it is not open.
        /// </summary>
        public async void HideAllMenus()
        {
            var navigation = Application.Current.MainPage.Navigation;
            while (navigation.ModalStack.Count > 0 && !(navigation.ModalStack.Last() is FindPanelMainMacOS))
                await navigation.PopModalAsync();
        }

        /// <summary>
        /// Whether the position, longitude east and latitude north, lies in the zone and hemisphere
        /// and within the latitudes UTM covers.
        /// </summary>
        public bool SearchUTM_Margin(string aZone, double aEast, double aNorth, int aPrecisionMeters)
        {
            var zone = UTMZone.Match(aZone ?? "");
            return zone.Success && GPGeodesy.UTMZone(aEast) == int.Parse(zone.Groups[1].Value)
                && (aNorth >= 0) == (zone.Groups[2].Value == "N") && aNorth >= -80 && aNorth <= 84;
        }

        /// <summary>
        /// The WGS84 position in each system: latitude and longitude, the British and the Irish
        /// grid references where those grids cover it, to the precision, and UTM in its zone.
        /// </summary>
        public static string GridReferences(double aLatitude, double aLongitude, int aPrecisionMeters)
        {
            var position = new GPGrid_WGS84 { Latitude = aLatitude, Longitude = aLongitude };
            var lines = new List<string> { string.Format(CultureInfo.InvariantCulture, "Lat/Lon {0:0.00000}, {1:0.00000}", aLatitude, aLongitude) };
            var british = new GPGrid_NatGridUK();
            IGP target = british;
            GPConvert.ConvertTo(ref target, position);
            if (british.xValue >= 0 && british.xValue < 700000 && british.yValue >= 0 && british.yValue < 1300000)
                lines.Add("OSGB " + Reference(GPGeodesy.BritishSquare(british.xValue, british.yValue), british.xValue, british.yValue, aPrecisionMeters));
            var irish = new GPGrid_OSINatGrid();
            target = irish;
            GPConvert.ConvertTo(ref target, position);
            if (irish.xValue >= 0 && irish.xValue < 500000 && irish.yValue >= 0 && irish.yValue < 500000)
                lines.Add("Irish " + Reference(GPGeodesy.IrishSquare(irish.xValue, irish.yValue), irish.xValue, irish.yValue, aPrecisionMeters));
            var zone = GPGeodesy.UTMZone(aLongitude);
            GPGeodesy.ToGrid(GPGeodesy.UTM(zone, aLatitude >= 0), aLatitude, aLongitude, out var easting, out var northing);
            lines.Add($"UTM {zone}{(aLatitude >= 0 ? "N" : "S")} {easting:0} {northing:0}");
            return string.Join("; ", lines);
        }

        /// <summary>
        /// A grid reference in its square, to the nearest metre cut to the precision, as "NN 166 712"
        /// at 100 m.
        /// </summary>
        private static string Reference(string aSquare, double aEasting, double aNorthing, int aPrecisionMeters)
        {
            string Figures(double aValue) => ((long)Math.Round(aValue) % 100000 / aPrecisionMeters).ToString().PadLeft(6 - aPrecisionMeters.ToString().Length, '0');
            return $"{aSquare} {Figures(aEasting)} {Figures(aNorthing)}";
        }

        public static void AddWaypointAtDouble(double aEast, double aNorth)
        {
            _ = StaticDataNew.Map.AddWaypointAsync(new GPGrid_WGS84 { Longitude = aEast, Latitude = aNorth });
        }

        /// <summary>
        /// Adds the waypoint when a map is shown.
        /// </summary>
        public static void AddWaypointAtMGR100kDoubleIfMapSelectedNotIfNot(double aEast, double aNorth)
        {
            if (StaticDataNew.Map != null)
                AddWaypointAtDouble(aEast, aNorth);
        }

        public class ScreenDecoration
        {
            private static Page Page => Application.Current.MainPage;

            /// <summary>
            /// The size of the main page, null before it is laid out.
            /// </summary>
            public DisplaySize GetCurrentDisplaySize() => Page.Width > 0 ? new DisplaySize { Width = Page.Width, Height = Page.Height } : null;

            public double GetScreenWidthPixels() => Page.Width;

            public double GetScreenHeightPixels() => Page.Height;

            public string GetCurrentOrientation() => Page.Width > Page.Height ? "Landscape" : "Portrait";

            public class DisplaySize
            {
                public double Width { get; set; }
                public double Height { get; set; }
            }
        }

        /// <summary>
        /// Actions run by name.
        /// </summary>
        public class ViewCommands
        {
            private readonly Dictionary<string, Action<object>> _commands = new Dictionary<string, Action<object>>();

            public void Register(string aName, Action<object> aCommand)
            {
                _commands[aName] = aCommand;
            }

            public void INVOKE(string aName, object aArgs)
            {
                _commands[aName](aArgs);
            }
        }

        public class MapForm
        {
            public MDIForm gMDIForm { get; } = new MDIForm();

            /// <summary>
            /// The WGS84 position, longitude east and latitude north, of a UTM reference: its
            /// easting and northing in metres, both in aEast when aNorth is empty, taken down to the
            /// precision.
            /// </summary>
            public bool SearchUTM_99(string aEast, string aNorth, int aPrecisionMeters, out double? aResultEast,
                out double? aResultNorth, out string aErrorMessage)
            {
                aResultEast = aResultNorth = null;
                var reference = UTMReference.Match(((aEast ?? "") + " " + (aNorth ?? "")).Trim());
                var zoneText = reference.Groups[1].Success ? reference.Groups[1].Value : ViewUtils.main.MGR100kID;
                var zone = UTMZone.Match(zoneText ?? "");
                if (!reference.Success || !zone.Success)
                {
                    aErrorMessage = "A UTM reference is a zone such as 30N, then an easting and a northing";
                    return false;
                }

                var easting = Math.Floor(double.Parse(reference.Groups[2].Value) / aPrecisionMeters) * aPrecisionMeters;
                var northing = Math.Floor(double.Parse(reference.Groups[3].Value) / aPrecisionMeters) * aPrecisionMeters;
                GPGeodesy.FromGrid(GPGeodesy.UTM(int.Parse(zone.Groups[1].Value), zone.Groups[2].Value == "N"), easting, northing,
                    out var latitude, out var longitude);
                ViewUtils.main.MGR100kID = zoneText;
                aResultEast = longitude;
                aResultNorth = latitude;
                aErrorMessage = null;
                return true;
            }

            /// <summary>
            /// The longitude (east) and latitude (north) of a latitude and longitude text; both null
            /// when it is none.
            /// </summary>
            public void SearchWGSLatLon_99(string aText, int aPrecisionMeters, out double? aResultEast, out double? aResultNorth)
            {
                var measurement = new UTMSearch().convert(aText);
                aResultEast = measurement.Longitude;
                aResultNorth = measurement.Latitude;
            }

            public void RefreshShapefileLayersUI(bool aForceRedraw, bool aWaypoints, bool aRoutes, bool aTracks)
            {
                StaticDataNew.Map.SpeedRender(aForceRedraw);
            }
        }

        public class MDIForm
        {
            public FindDisplayForm _FindDisplayForm { get; } = new FindDisplayForm();
        }

        public class FindDisplayForm
        {
            public FindDisplayMainMacView _FindDisplayMainMacView { get; } = new FindDisplayMainMacView();
        }

        public class FindDisplayMainMacView
        {
            /// <summary>
            /// Which of the find panel's tabs is highlighted.
            /// </summary>
            public FindPanelMainViewModel ViewModel { get; } = new FindPanelMainViewModel();

            public void SetFindDisplayMain()
            {
                ViewModel.IsGridRefSelected = false;
                ViewModel.IsFindSelected = true;
            }

            public void SetGridRefDisplay()
            {
                ViewModel.IsFindSelected = false;
                ViewModel.IsGridRefSelected = true;
            }
        }

        public class MapView
        {
            /// <summary>
            /// Centres the map on the point, longitude as X and latitude as Y.
            /// </summary>
            public void GoToWGS84Position(Point aPoint, string aApplicationPath)
            {
                _ = StaticDataNew.Map.SetCentre(new GPGrid_WGS84 { Longitude = aPoint.X, Latitude = aPoint.Y });
            }

            public void Refresh()
            {
                StaticDataNew.Map.SpeedRender();
            }
        }
    }
}
