using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using OMN3.ViewModels;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using ALVATIA.Map;
using OMN2.View;
using Xamarin.Essentials;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Waypoints : ContentPage
    {
        #region Public Methods

        // Constructor
        public Waypoints(DEViewModel viewModel)
        {
            InitializeComponent();

            // The binding context is a ListMode that holds this page, not the viewModel passed to
            // the constructor.
            BindingContext = new ListMode(this);
            Waypointcoll.ItemsSource = GPXManager.AllWayPoints;
            ReloadList();

            // A change of the label's text advances to the next waypoint ID and centres the map on
            // it; its layout and visibility leave the map where it is.
            EditTitleLabel.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) =>
            {
                if (e.PropertyName != nameof(Label.Text))
                    return;
                Device.BeginInvokeOnMainThread(
                    async () =>
                    {


                        // With no waypoints there is none to move to.
                        if (GPXManager.GetListOfAllWaypointIDs().Count == 0)
                        {
                            return;
                        }

                        // A missing ID gives IndexOf -1, which becomes 0, so the list starts from
                        // the first waypoint.
                        int WPIndex = GPXManager.GetListOfAllWaypointIDs().IndexOf(this.SelectedWaypointID);
                        WPIndex++;
                        // Stepping past the end wraps back to 0.
                        if (WPIndex >= GPXManager.GetListOfAllWaypointIDs().Count)
                        {
                            WPIndex = 0;
                        }

                        this.SelectedWaypointID = GPXManager.GetListOfAllWaypointIDs()[WPIndex];
                        Waypoint wp = GPXManager.AllWayPoints.Find(delegate (Waypoint x) { return x.Id == this.SelectedWaypointID; });

                        if (wp != null && Statics.Map != null)
                        {
                            await Statics.Map.SetCentreWP(wp);

                        }
                    }

                    );
            };
        }

        public void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            Waypoint Selected = (Waypoint)e.Item;
            // A failure in analytics is reported and does not stop the selection.
            try
            {
                var eventProperties = new Dictionary<string, string>{ { Analytics.PropertyNames.Label, "Waypoint selected"}
                 };
                Analytics.TrackEvent("UI Waypoint selected", eventProperties);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }

            GPXManager.SelectItemById(Selected.Id);
            // Make this pane invisible so we show the more details one
            EditTitleLabel.IsVisible = false;
            ListPanel.IsVisible = false;


            // The overlay list is reloaded before the selected overlays are loaded a second time,
            // so the details match fresh data.
            ReloadList();
            GPXManager.SelectItemById(Selected.Id);
            WaypointDetails.SelectedWaypointPoint = Selected;
            ShowInfo();
        }

        async void InfoTapped(object sender, EventArgs e)
        {

            if (pnlTop.IsVisible)
            {
                pnlTop.IsVisible = false;
            }

            else
            {
                pnlTop.IsVisible = true;


            }

        }

        #region Implementation

        /// <summary>
        /// The id of the waypoint the map was last moved to.
        /// </summary>
        public ID SelectedWaypointID { get; set; }

        /// <summary>
        /// Whether a waypoint's details open in a window of their own.
        /// </summary>
        public static bool DisplayWaypointInfoWindow
        {
            get => Preferences.Get(OMN3.Const.Settings.DisplayWaypointInfoWindow, true);
            set => Preferences.Set(OMN3.Const.Settings.DisplayWaypointInfoWindow, value);
        }

        /// <summary>
        /// Lists the waypoints of the loaded GPX files afresh.
        /// </summary>
        void ReloadList()
        {
            Waypointcoll.ItemsSource = GPXManager.AllWayPoints;
        }


        void ShowInfo()
        {

            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
            {


                if (Waypoints.DisplayWaypointInfoWindow == true)
                {

                        WaypointDetails waypointInfo = new WaypointDetails(WaypointDetails.SelectedWaypointPoint);

                await Navigation.PushAsync(waypointInfo);
                    myPopup.IsVisible = false;
                    
                }
            });
        }


        #endregion Implementation

        #endregion Public Methods
    }
}
