using System;
using ALVATIA.Map;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using NetTopologySuite.Geometries;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using OMN3.Utilities;
using Point = NetTopologySuite.Geometries.Point;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaypointDetails : ContentPage
    {
        #region Public Methods

        /// <summary>
        /// Static, so every instance of the page shares the last waypoint that was constructed.
        /// </summary>
        private static Waypoint _selectedWaypoint;

        // Constructor
        public WaypointDetails(Waypoint waypoint)

        {
            
            InitializeComponent();
           
           
            WPName.Text = waypoint.Name;

            String Instructions = "Find the main image to identify the waypoint. " +
                                  "You can also use the OS Paper Map to cross-reference.";

            // This builds HTML-style text with the name in bold, then the nav point, the grid
            // reference as northing then easting, and lat/lon.
            String navwptinfo = "<b>" + waypoint.Name + "</b>" + " <br/> " +
                                 "NNN: " + waypoint.NavPoint.ToString() + "<br/>" +
                                 "NNO: Grid Reference: " + waypoint.GroundWaypoint.Northing.ToString() + ", " + waypoint.GroundWaypoint.Easting.ToString() + "<br/>" +
                                 "NNP: Lat: " + waypoint.WGS84Waypoint.Latitude.ToString() + ", " + "Lon: " +
                                 waypoint.WGS84Waypoint.Longitude.ToString();

         
            // This point is built as (latitude, longitude), which is the reverse of the
            // easting/northing order used on the next line.
            MapImage.Source = ViewUtils.GetImageFromSearch(new Point(waypoint.WGS84Waypoint.Latitude, waypoint.WGS84Waypoint.Longitude));
            MapImage2.Source = ViewUtils.GetImageFromSearch(new Point(waypoint.GroundWaypoint.Easting, waypoint.GroundWaypoint.Northing, 1));


            tbInstruction.Text = Instructions;
            tbWPDetails.Text = navwptinfo;
            // GotoTapped reads the waypoint back from this static field, not from the constructor
            // argument.
            SelectedWaypointPoint = waypoint;
        }


        public static Waypoint SelectedWaypointPoint { set { _selectedWaypoint = value; } }
        

        void EditTapped(object sender, EventArgs e)
        {
            var eventProperties = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Waypoit Edit"}
                };
            Analytics.TrackEvent("UI Waypoint selected", eventProperties);

        }

        void GotoTapped(object sender, EventArgs e)
        {
            var eventProperties = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Waypoint Details Go"}
                };
            Analytics.TrackEvent("UI Waypoint selected", eventProperties);
            Waypoint oSelW = _selectedWaypoint;


            // This throws if no waypoint has been set, because oSelW is dereferenced here.
            ViewUtils.main._mapForm.HighlighMarkerAtWGS84Position(oSelW.WGS84Waypoint,1);

            ViewUtils.main._mapView.GoToWGS84Position(oSelW.WGS84Waypoint);
            ViewUtils.main._mapView.GoToWGS84Position(oSelW.WGS84Waypoint);

            // ZOOM Level 16 is 5 * 2 * 2 * 2 = 40
            ViewUtils.main._mapView.rendererManager.Zoom(40);
        }


        #endregion Public Methods
    }
}
