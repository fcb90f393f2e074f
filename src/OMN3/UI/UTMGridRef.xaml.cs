/*
 * Finds or marks a location from typed coordinates. gMGRpicker chooses the mode: index 0 reads
 * latitude/longitude text from tbLatLon, and any other index reads a UTM reference.
 * gPrecisionPicker sets ViewUtils.main._PrecisionMeters and swaps the static map image; both
 * button handlers then read that field, so the last precision choice decides how the UTM text is
 * searched. BtnGo_Tapped validates the input, writes grid references to lblResult and moves the
 * map, while AddWaypointTapped converts the same inputs and adds a waypoint. Failures are shown as
 * a notice that is not awaited.
 */
using System;
using System.Collections.Generic;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO;
using OMN2.Search;
using OMN2.View;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Analytics;
using OMN3.Utils;
using Point = NetTopologySuite.Geometries.Point;


namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UTMGridRef : ContentPage
    {
        #region Public Methods

        // Constructor
        public UTMGridRef()
        {
            InitializeComponent();

            // Each page instance gets a fresh view model, so nothing bound through it carries over
            // from an earlier page.
            this.BindingContext = new UTMGridRefViewModel();

        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

        }


      
        void Precision_IndexChanged(object sender, System.EventArgs e)
        {

            // The analytics value is the picker's displayed item text, not the metre value.
            var eventProperties = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Precision Index"},
                { Analytics.PropertyNames.Value, ((Picker) sender).SelectedItem.ToString()}};
            Analytics.TrackEvent("UI Used", eventProperties);

            // The precision is 10 to the power of the index; for example, index 3 gives 1000
            // metres. Any other index, including -1 when nothing is chosen, leaves the precision
            // and the image unchanged.
            switch (gPrecisionPicker.SelectedIndex)

            {
                case 0: // 1 Metres
                    ViewUtils.main._PrecisionMeters = 1;
                    tbEast.Focus();
                    tbNorth.Focus();
                    gStaticMap.Source = ViewUtils.m1;
                    break;
                case 1: // 10 Metres
                    ViewUtils.main._PrecisionMeters = 10;
                    tbNorth.Focus();
                    gStaticMap.Source = ViewUtils.m10;
                    break;
                case 2: // 100 Metres
                    ViewUtils.main._PrecisionMeters = 100;
                    tbEast.Focus();
                    tbNorth.Focus();
                    gStaticMap.Source = ViewUtils.m100;
                    break;
                case 3: // 1000 Metres
                    ViewUtils.main._PrecisionMeters = 1000;
                    // At indices 3 and 5, focus goes to btnStaticMap, whose text BtnGo_Tapped
                    // reads as one full reference.
                    btnStaticMap.Focus();
                    gStaticMap.Source = ViewUtils.m1000;
                    break;
                case 4: // 10000 Metres
                    ViewUtils.main._PrecisionMeters = 10000;
                    tbEast.Focus();
                    tbNorth.Focus();
                    gStaticMap.Source = ViewUtils.m10000;
                    break;
                case 5: // 100000 Metres
                    ViewUtils.main._PrecisionMeters = 100000;
                    btnStaticMap.Focus();
                    gStaticMap.Source = ViewUtils.m100000;
                    break;
                default:
                    break;
            }
        }

        void BtnGo_Tapped(object sender, System.EventArgs e)
        {
            string lsUTMText = "";
            // If we are in LAT LON mode
            if (gMGRpicker.SelectedIndex == 0)
            {

                var eventProperties = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Find Go Lat Lon entered"},
                    };

                Analytics.TrackEvent("UI Used", eventProperties);

                // do search
                UTMSearch lUTMSearch = new UTMSearch();
                // The Measurement's Latitude and Longitude are nullable and are checked by
                // SearchCoordsUTM_CheckValidInput, which also shows the notice on failure.
                Measurement measurement = lUTMSearch.convert(tbLatLon.Text);

                if (SearchCoordsUTM_CheckValidInput(measurement, tbLatLon.Text))
                {
                    ViewUtils.UTMSearch = measurement;
                    // The lat/lon branch always uses precision 1, whatever the precision picker
                    // shows.
                    lblResult.Text = Main.GridReferences(measurement.Latitude.Value, measurement.Longitude.Value, 1);
                    FindMainView.FindPopUpLandOnLocation(isUTM: true);
                }



                // Returning here keeps the UTM path below from running on lat/lon text.
                return;
            }

            // Get user entered east & north coordinates
            string lsUserInputEast = "";
            string lsUserInputNorth = "";

            // Indices 0, 1, 2 and 4 use separate easting and northing boxes; 3 and 5 take one full
            // reference from btnStaticMap.
            if (gPrecisionPicker.SelectedIndex == 0 || gPrecisionPicker.SelectedIndex == 1 || gPrecisionPicker.SelectedIndex == 2 || gPrecisionPicker.SelectedIndex == 4)
            {
                lsUserInputEast = tbEast.Text;
                lsUserInputNorth = tbNorth.Text;
                // lsUTMText is built only for the analytics event below.
                lsUTMText = $"Zone: {ViewUtils.GetUTMZone(false)} Easting: {lsUserInputEast} Northing: {lsUserInputNorth}";


            }
            else
            {
                // Any index outside 0, 1, 2 and 4 also takes this path, including -1 when nothing
                // is chosen.
                lsUserInputEast = btnStaticMap.Text;
                lsUserInputNorth = "";
                lsUTMText = $"Zone: {ViewUtils.GetUTMZone(false)} Full Grid Reference: {lsUserInputEast}";

             

            }

            var eventPropertiesQ = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Find Go UTM entered"},
                {Analytics.PropertyNames.Value, lsUTMText},
            };

            Analytics.TrackEvent(App.UIInteraction, eventPropertiesQ);


            // Perform Search
            double? lUTMResultEast;
            double? lUTMResultNorth;
            string lUTMErrorMsg;



            // Only null or empty text is rejected here; text of spaces passes on to SearchUTM_99.
            if(string.IsNullOrEmpty(lsUserInputEast))
            {
                DisplayToast(
                    "Please enter valid UTM Easting (Minimum 5 digits)");
                return;
            }

            // A northing is required only when separate boxes are in use; the full-reference path
            // leaves it empty on purpose.
            if ((string.IsNullOrEmpty(lsUserInputNorth)) && (gPrecisionPicker.SelectedIndex == 0 || gPrecisionPicker.SelectedIndex == 1 || gPrecisionPicker.SelectedIndex == 2 || gPrecisionPicker.SelectedIndex == 4))
            {
                DisplayToast(
                    "Please enter valid UTM Northing (Minimum 5 digits)");
                return;
                    

            }



            // The search uses the precision last set by the picker. On success it returns nullable
            // easting and northing through the out parameters.
            bool check =
                ViewUtils.main._mapForm.SearchUTM_99(
                    lsUserInputEast,
                    lsUserInputNorth,
                    ViewUtils.main._PrecisionMeters,
                    out lUTMResultEast,
                    out lUTMResultNorth,
                    out lUTMErrorMsg);


            // The notice is generic; the error text from the search is not shown.
            if (!check)
            {
                    DisplayToast(
                        "Please enter valid UTM Northing and Easting (Minimum 5 digits)");
                return;
            }


            // The margin check uses the current 100 km square, MGR100kID, and runs before anything
            // on screen changes.
            if (ViewUtils.main.SearchUTM_Margin(ViewUtils.main.MGR100kID, lUTMResultEast.Value, lUTMResultNorth.Value, ViewUtils.main._PrecisionMeters))
            {
                    ViewUtils.main._findReturnState = 1;
                // The northing goes first, as latitude does in the lat/lon branch.
                lblResult.Text = Main.GridReferences(lUTMResultNorth.Value, lUTMResultEast.Value, ViewUtils.main._PrecisionMeters);
                ViewUtils.main._mapForm.gMDIForm._FindDisplayForm._FindDisplayMainMacView.SetFindDisplayMain();
                // X is the easting and Y is the northing.
                Point lPoint = new Point(lUTMResultEast.Value, lUTMResultNorth.Value);
                // Zoom in and center on search found lat/lon marker
                ViewUtils.main._mapView.GoToWGS84Position(lPoint, ViewUtils.main.ApplicationPath);
                // The refresh follows the move so the map is redrawn at the new position.
                ViewUtils.main._mapView.Refresh();

                // Hide the action list, otherwise the add waypoint list would show on the find panel
                ViewUtils.main.HideMenu();
                //Hiding all menus except Find panel
                ViewUtils.main.HideAllMenus();
                

            }
            else
            {
                this.DisplayToast("UTM Grid Reference could not be found at this precision");

            }


        }


        void AddWaypointTapped(object sender, System.EventArgs e)
        {

            var eventProperties = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Find Go Lat Lon entered"},
                    };

            Analytics.TrackEvent("UI Used", eventProperties);

            double? lRESULT_Easting;
            double? lRESULT_Northing;

            // In lat/lon mode, the text is parsed by the map form's lat/lon search rather than
            // UTMSearch. No range check is made; success means only that both outputs are
            // non-null.
            if (gMGRpicker.SelectedIndex == 0)
            {
                var lsUserRegion = tbLatLon.Text;

                // Go Get Region Info by passing to Search Object
                // do search
                ViewUtils.main._mapForm.SearchWGSLatLon_99(
                    lsUserRegion,
                    1,
                    out lRESULT_Easting,
                    out lRESULT_Northing);


                if (lRESULT_Easting != null && (lRESULT_Northing != null))
                {

                    // The waypoint is added before the layers refresh, so the redraw includes it.
                    Main.AddWaypointAtDouble(lRESULT_Easting.Value, lRESULT_Northing.Value);

                    ViewUtils.main._mapForm.RefreshShapefileLayersUI(true, false, false, false);
                    ViewUtils.main._mapView.Refresh();
                    DisplayToast(
                    "Waypoint added");
                    // The input is cleared only on success, so text that failed stays in place to
                    // be corrected.
                    tbLatLon.Text = "";
                    return;
                }
                else
                {
                    DisplayToast(
                        "Grid Reference was not entered succesfully, please check the format and try again.");
                    return;
                }

            }

            // Else UTM

            // Get user entered east & north coordinates
            string lsUserInputEast = "";
            string lsUserInputNorth = "";

            // The same split as in BtnGo_Tapped, without its empty-input checks, which are left to
            // SearchUTM_99.
            if (gPrecisionPicker.SelectedIndex == 0 || gPrecisionPicker.SelectedIndex == 1 || gPrecisionPicker.SelectedIndex == 2 || gPrecisionPicker.SelectedIndex == 4)
            {
                lsUserInputEast = tbEast.Text;
                lsUserInputNorth = tbNorth.Text;

            }
            else
            {
                lsUserInputEast = btnStaticMap.Text;
                lsUserInputNorth = "";

            }


            // Perform Search

            var check =
                    ViewUtils.main._mapForm.SearchUTM_99(
                    lsUserInputEast,
                    lsUserInputNorth,
                    ViewUtils.main._PrecisionMeters,
                    out lRESULT_Easting,
                    out lRESULT_Northing,
                    out string lUTMErrorMsg);

            // Success is judged by the two outputs, not by the returned check value.
            if (lRESULT_Easting != null && (lRESULT_Northing != null))
            {

                Main.AddWaypointAtMGR100kDoubleIfMapSelectedNotIfNot(lRESULT_Easting.Value, lRESULT_Northing.Value);

                ViewUtils.main._mapForm.RefreshShapefileLayersUI(true, false, false, false);
                ViewUtils.main._mapView.Refresh();
                DisplayToast(
                    "Waypoint added");
                tbNorth.Text = "";
                tbLatLon.Text = "";
                return;
            }
            else
            {
                DisplayToast(
                    "Not a valid Grid Reference");
                return;
            }



        }



        #endregion Public Methods

        /// <summary>
        /// Shows a short notice over the page.
        /// </summary>
        private void DisplayToast(string message)
        {
            // The task is discarded, so callers return at once while the notice shows.
            _ = App.AlertAsync(message);
        }

        /// <summary>
        /// Whether the text gave a latitude and longitude; a notice says so when it did not.
        /// </summary>
        private bool SearchCoordsUTM_CheckValidInput(Measurement measurement, string text)
        {
            // The bounds are inclusive, so a latitude of exactly 90 passes and 90.5 fails.
            if (measurement.Latitude != null && measurement.Longitude != null
                && Math.Abs(measurement.Latitude.Value) <= 90 && Math.Abs(measurement.Longitude.Value) <= 180)
                return true;

            // Null text appears as empty quotes in the notice.
            DisplayToast($"\"{text}\" is not a latitude and longitude");
            return false;
        }
    }
}
