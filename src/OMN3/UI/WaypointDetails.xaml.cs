/*
 * Shows one waypoint: its name, an HTML summary and two stored map tiles. The constructor converts
 * the waypoint's WGS84 latitude and longitude to the British National Grid through GPConvert. It
 * fetches one tile from the latitude and longitude and one by converting the grid position back.
 * The waypoint is kept in the static SelectedWaypointPoint, which Waypoints also sets, and
 * GotoTapped reads it. The last value assigned by any page therefore wins. Edit hands off to
 * App.ShowEditWaypoint. Go selects the waypoint, centres the map on it and sets zoom 16.
 */
using System;
using ALVATIA.Grids.GPs;
using ALVATIA.Map;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using omn3Functions.Shared.Map;
using SkiaSharp;
using TelreTra.Interfaces;
using Point = NetTopologySuite.Geometries.Point;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaypointDetails : ContentPage
    {
        #region Public Methods

        private static Waypoint _selectedWaypoint;

        // Constructor
        public WaypointDetails(Waypoint waypoint)

        {
            
            InitializeComponent();
           
           
            WPName.Text = waypoint.name;
            // The grid conversion is done once here and reused for the summary and the second
            // tile.
            var ground = GroundWaypoint(waypoint);

            String Instructions = "Find the main image to identify the waypoint. " +
                                  "You can also use the OS Paper Map to cross-reference.";

            // The text is markup with <b> and <br/> tags, so tbWPDetails is expected to render
            // HTML.
            String navwptinfo = "<b>" + waypoint.name + "</b>" + " <br/> " +
                                 "NNN: " + waypoint.sym + "<br/>" +
                                 "NNO: Grid Reference: " + ground.yValue.ToString() + ", " + ground.xValue.ToString() + "<br/>" +
                                 "NNP: Lat: " + waypoint.lat.ToString() + ", " + "Lon: " +
                                 waypoint.lon.ToString();

         
            // X holds the latitude and Y the longitude. Z is unset, so GetImageFromSearch treats
            // the point as latitude/longitude.
            MapImage.Source = GetImageFromSearch(new Point(waypoint.lat, waypoint.lon));
            // Z = 1 marks the point as an easting/northing, so GetImageFromSearch converts it back
            // to WGS84 first.
            MapImage2.Source = GetImageFromSearch(new Point(ground.xValue, ground.yValue, 1));


            tbInstruction.Text = Instructions;
            tbWPDetails.Text = navwptinfo;
            SelectedWaypointPoint = waypoint;
        }


        public static Waypoint SelectedWaypointPoint { get { return _selectedWaypoint; } set { _selectedWaypoint = value; } }

        /// <summary>
        /// The point on the British National Grid.
        /// </summary>
        private static GPGrid_NatGridUK GroundWaypoint(Waypoint aWaypoint)
        {
            IGP ground = new GPGrid_NatGridUK();
            // ConvertTo fills the target passed by ref, which is why it is declared as IGP and
            // then cast back.
            GPConvert.ConvertTo(ref ground, new GPGrid_WGS84 { Latitude = aWaypoint.lat, Longitude = aWaypoint.lon });
            return (GPGrid_NatGridUK)ground;
        }

        /// <summary>
        /// The stored map tile at zoom level 16 around the point: latitude and longitude, or
        /// easting and northing on the National Grid when Z is 1. Null when no tile is stored.
        /// </summary>
        private static ImageSource GetImageFromSearch(Point aPoint)
        {
            double latitude = aPoint.X, longitude = aPoint.Y;
            // A point built without Z has Z = NaN, and NaN == 1 is false, so only points built
            // with Z = 1 are converted.
            if (aPoint.Z == 1)
            {
                IGP wgs84 = new GPGrid_WGS84();
                GPConvert.ConvertTo(ref wgs84, new GPGrid_NatGridUK(aPoint.X, aPoint.Y));
                // A missing latitude or longitude becomes 0.
                latitude = ((GPGrid_WGS84)wgs84).Latitude ?? 0;
                longitude = ((GPGrid_WGS84)wgs84).Longitude ?? 0;
            }
            var pixel = GoogleMaps.LatLonToPixel(latitude, longitude, 16);
            // Dividing by the 256-pixel tile size gives the tile index, and the cast drops the
            // fraction; for example, a pixel X of 8,388,700 gives tile 32768.
            var quad = GoogleMaps.TileXYToQuadKey((int)(pixel.X / 256), (int)(pixel.Y / 256), 16);
            // The result is null when no service is registered or no tile is stored under that
            // quad key.
            var image = (App.serviceProvider?.GetService(typeof(ITileIOService)) as ITileIOService)?.LoadSkImage(quad);
            if (image == null)
                return null;
            // The PNG is encoded once. The factory wraps the same bytes in a new stream on each
            // call, so the image can be loaded again.
            var bytes = image.Encode(SKEncodedImageFormat.Png, 100).ToArray();
            return ImageSource.FromStream(() => new System.IO.MemoryStream(bytes));
        }
        

        void EditTapped(object sender, EventArgs e)
        {
            var eventProperties = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Waypoit Edit"}
                };
            Analytics.TrackEvent("UI Waypoint selected", eventProperties);
            App.ShowEditWaypoint();
        }

        void GotoTapped(object sender, EventArgs e)
        {
            var eventProperties = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Waypoint Details Go"}
                };
            Analytics.TrackEvent("UI Waypoint selected", eventProperties);
            // The static waypoint is read into a local once, so every call below uses the same
            // waypoint.
            Waypoint selectedWaypoint = _selectedWaypoint;


            // This throws if no waypoint has been set, because selectedWaypoint is dereferenced here.
            GPXManager.SelectItemById(selectedWaypoint.Id);

            // The centring is not awaited, so the zoom below is set without waiting for it to
            // finish.
            Statics.Map?.SetCentreWP(selectedWaypoint);

            // ZOOM Level 16 is 5 * 2 * 2 * 2 = 40
            if (Statics.Map != null)
                Statics.Map.Zoom = 16;
        }


        #endregion Public Methods
    }
}
