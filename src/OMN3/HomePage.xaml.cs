/*
 * Connects the map, the GPS and tracklog controls, the statistics tiles and four side panels. The
 * constructor hands the map and the toggle callback to StaticDataNew so other code can reach them.
 * It also subscribes to the geolocation and statistics view models, whose changes recentre the map
 * and refresh the tiles. Each panel's SizeChanged handler records that panel's visibility and size
 * in the right, main, bot or left object, then calls UpdateBounds. UpdateBounds turns those sizes
 * into percentages of the root layout and passes them to the map. The tap handlers toggle panels
 * and tell the map which control is selected; the notes handlers compare the note text with a
 * Realm database and either mark it saved, store it, or open SaveFile.
 */
using OMN3.Controls;
using OMN3.Resources;
using OMN3.UI;
using OMN3.Utils;
using OMN3.ViewModels;
using Realms;
using System;
using System.ComponentModel;
using System.Linq;
using TelreTra.CustomObjects;
using TelreTra.Services.Geolocation;
using Xamarin.Forms;
using OMN2Core.RTB;
using static OMN2Core.RTB.RTB;

namespace OMN3
{
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            // InitializeComponent has to run first, because globalMap, StatsView and the other
            // named views exist only after it, and the following lines store and fill them.
            InitializeComponent();
            StaticDataNew.Map = globalMap;
            // Lets code outside the page open or close the GE panel through Map_OnGEToggle,
            // including the forced close.
            StaticDataNew.OnGEToggle = Map_OnGEToggle;
            App.SharedApp.GeolocationVM.PropertyChanged += GeolocationVMPropertyChanged;
            // Each tile starts with the placeholder "--" until the view model reports a value.
            // Tiles are added in StatsItems order, which StatsItemSelected relies on when it maps
            // a tile index back to its statistic.
            foreach (var item in StatsViewModel.SharedVM.StatsItems)
                StatsView.Add(item, "--");
            StatsViewModel.SharedVM.PropertyChanged += StatsVMPropertyChanged;
        }

        /// <summary>
        /// Follows the GPS position on the map, connecting the GPS first, or stops following it.
        /// </summary>
        private async void GPSClicked(object sender, EventArgs e)
        {
            // The && short-circuits. If AutoCentre was on, it becomes false without calling
            // ConnectAsync. If it was off, it becomes true only when ConnectAsync reports success,
            // so a failed connection leaves following off.
            GeolocationService.Instance.AutoCentre = !GeolocationService.Instance.AutoCentre && await App.SharedApp.GeolocationVM.ConnectAsync();
            // The button image is one of the two names, chosen by the AutoCentre value just set.
            GpsButton.Source = BooleanMapper<string>.GetResultByTrigger(GeolocationService.Instance.AutoCentre, "gpson", "gpsoff");
            GeolocationService.Instance.CentreMapOnLocation(globalMap);
        }

        /// <summary>
        /// Offers what the tracklog can do now: start it, or stop it and pause or resume it.
        /// </summary>
        private async void TracklogTapped(object sender, EventArgs e)
        {
            var geolocation = App.SharedApp.GeolocationVM;
            // Whatever DisplayActionSheet returns, including the Cancel text, goes straight to
            // TracklogAsync, so the view model decides what an answer outside its menu means. The
            // menu is rebuilt from TracklogMenuItems on every tap, so it reflects the tracklog's
            // current state.
            await geolocation.TracklogAsync(await DisplayActionSheet(AppResources.Tracklog, AppResources.Cancel, null, geolocation.TracklogMenuItems.ToArray()));
        }

        private void GeolocationVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only position changes recentre the map; every other geolocation property change is
            // ignored.
            if (e.PropertyName == "PositionLatLon")
                GeolocationService.Instance.CentreMapOnLocation(globalMap);
        }

        /// <summary>
        /// Shows the statistics in their tiles while the GPS is on, and the compass's heading.
        /// </summary>
        private void StatsVMPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast expects a StatsViewModel sender; the constructor subscribes only to
            // StatsViewModel.SharedVM.
            var stats = (StatsViewModel)sender;
            // All work runs on the main thread because it changes views.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Visibility is recomputed on every change, whatever the property. With the GPS
                // off, the next update of any statistic hides both the tiles and the compass
                // label.
                StatsView.IsVisible = CompassLabel.IsVisible = App.GPSConnectionService.GPSOn;
                // The compass heading goes to its own label. Any other property is shown only if
                // its name is in StatsItems, and its value is read by reflection under that same
                // name. Each listed name must therefore be a string property of StatsViewModel,
                // and a null value shows as an empty tile.
                if (e.PropertyName == nameof(StatsViewModel.CompassDirection))
                    CompassDirection = stats.CompassDirection;
                else if (stats.StatsItems.Contains(e.PropertyName))
                    StatsView.UpdateItems(e.PropertyName, (string)typeof(StatsViewModel).GetProperty(e.PropertyName).GetValue(stats) ?? "");
            });
        }

        /// <summary>
        /// The compass's heading, shown beside the GPS button.
        /// </summary>
        public double CompassDirection
        {
            // The "0" format rounds to whole degrees, so 123.6 shows as 124 followed by the degree
            // sign. The property has a setter only and writes straight into the label.
            set => CompassLabel.Text = $"{value:0}\u00b0";
        }

        /// <summary>
        /// A tile's details: its statistic and value.
        /// </summary>
        private void StatsItemSelected(object sender, StatsItemEventArgs e)
        {
            // ItemIndex counts from 1, so tile 1 shows StatsItems[0]. The tile's value text
            // becomes the alert message. The alert is not awaited.
            DisplayAlert(StatsViewModel.SharedVM.StatsItems[e.ItemIndex - 1], e.Item, AppResources.OK);
        }

        public void ZoomInTapped(object sender, EventArgs e)
        {
            // Zooming is left entirely to the map control.
            globalMap.ZoomIn();
        }
        public void ZoomOutTapped(object sender, EventArgs e)
        {
            globalMap.ZoomOut();
        }

        // Update the bounds of the side panels
        private void StkRightPanel_SizeChanged(object sender, EventArgs e)
        {
            // Set the panel visibility flag, and the width of the panel
            if (StkRightPanel.IsVisible == true)
            {
                // The width is recorded in page units. UpdateBounds does not read controlsWidth;
                // it reads StkRightPanel.Bounds.X directly.
                right.controlsVisible = true;
                right.controlsWidth = (float)StkRightPanel.Bounds.Width;
            }
            else
            {
                right.controlsVisible = false;
                right.controlsWidth = 0f;
            }

            // Each of the four SizeChanged handlers ends here, so any panel resize reflows all map
            // regions, not just this panel's.
            UpdateBounds();
        }

        private void StkMainPanel_SizeChanged(object sender, EventArgs e)
        {
            // Set the panel visibility flag, and the width of the panel
            if (StkMainPanel.IsVisible == true)
            {
                main.controlsVisible = true;
                main.controlsWidth = (float)StkMainPanel.Bounds.Width;
                // controlsYStart is the main panel's bottom edge, and controlsHeight runs from its
                // top to the bottom panel's top. With the main panel at Y 50 and 100 high, and the
                // bottom panel at Y 600, these are 150 and 550.
                main.controlsYStart = (float)(StkMainPanel.Y + StkMainPanel.Height);
                main.controlsHeight = (float)(StkBottomPanel.Y - StkMainPanel.Y);
            }
            else
            {
                main.controlsVisible = false;
                main.controlsWidth = 0;
                main.controlsYStart = 0;
                // The height is kept even while hidden, so it always measures the space above the
                // bottom panel.
                main.controlsHeight = (float)(StkBottomPanel.Y - StkMainPanel.Y);
            }
            
            UpdateBounds();
        }

        private void StkBottomPanel_SizeChanged(object sender, EventArgs e)
        {
            // Set the panel visibility flag, and the width of the panel
            if (StkBottomPanel.IsVisible)
            {
                bot.controlsVisible = true;
                // Both width and height are recorded; both drop to zero when the bottom panel is
                // hidden.
                bot.controlsWidth = (float)StkBottomPanel.Bounds.Width;
                bot.controlsHeight = (float)StkBottomPanel.Bounds.Height;
            }
            else
            {
                bot.controlsVisible = false;
                bot.controlsWidth = 0;
                bot.controlsHeight = 0;
            }
            UpdateBounds();
        }
        private void StkLeftPanel_SizeChanged(object sender, EventArgs e)
        {
            // Set the panel visibility flag, and the width of the panel
            if (StkLeftPanel.IsVisible)
            {
                left.controlsVisible = true;
                // As with the right panel, UpdateBounds reads the left panel's Bounds directly,
                // not this stored width.
                left.controlsWidth = (float)StkLeftPanel.Bounds.Width;
            }
            else
            {
                left.controlsVisible = false;
                left.controlsWidth = 0;
            }
            UpdateBounds();
        }
        private void UpdateBounds()
        {
            // The map is put into BlackScreen mode only when the right panel is visible; otherwise
            // it gets None. The chosen value is passed to SetMapPosition at the end.
            ControlID selectedControlID = ControlID.None;
            // Calculate the new map bounds stored as proportional values e.g. 0.21 = 21%
            if (right.controlsVisible == true)
            {
                selectedControlID = ControlID.BlackScreen;
                right.mapXStart = 0;
                right.mapYStart = 0;
                // The right panel's X as a percentage of the root width. A panel starting at X 600
                // in an 800-wide root gives 75, so the map keeps the left 75 percent.
                right.mapWidth = (((float)StkRightPanel.Bounds.X) / (float)root.Width) * 100;
                if(main.controlsVisible == true)
                {
                    // With the main panel shown, the height is that panel's share of the root.
                    // Otherwise it is the share above the bottom panel, e.g. 600 of 800 gives 75.
                    right.mapHeight = (float)StkMainPanel.Height / (float)root.Height * 100;
                }
                else
                {
                    right.mapHeight = (((float)StkBottomPanel.Y) / (float)root.Height) * 100;
                }
            }
            else
            {
                selectedControlID = ControlID.None;
                right.mapXStart = 0;
                right.mapYStart = 0;

                // With no right panel, the map spans the whole width.
                right.mapWidth = 100;
                if (main.controlsVisible == true)
                {
                    right.mapHeight = (float)StkMainPanel.Height / (float)root.Height * 100;
                }
                else
                {
                    right.mapHeight = (((float)StkBottomPanel.Y) / (float)root.Height) * 100;
                }
            }

            if (main.controlsVisible == true)
            {
                main.mapXStart = 0;
                main.mapWidth = 100;
                // This region lies between the main panel's bottom and the bottom panel's top.
                // With the main panel at Y 0 and 80 high, the bottom panel at Y 600 and a root 800
                // high, the start is 10 and the height 65. Both branches compute the same values.
                main.mapYStart = (((float)StkMainPanel.Y + (float)StkMainPanel.Height) / (float)root.Height) * 100;
                main.mapHeight = (((float)StkBottomPanel.Y - (float)StkMainPanel.Y - (float)StkMainPanel.Height) / (float)root.Height) * 100;
            }
            else
            {
                main.mapXStart = 0;
                main.mapWidth = 100;
                main.mapYStart = (((float)StkMainPanel.Y + (float)StkMainPanel.Height) / (float)root.Height) * 100;
                main.mapHeight = (((float)StkBottomPanel.Y - (float)StkMainPanel.Y - (float)StkMainPanel.Height) / (float)root.Height) * 100;
            }

            if (bot.controlsVisible == true)
            {
                bot.mapYStart = (float)globalMap.Bounds.Y;
                // The bottom region's horizontal start is copied from right.mapWidth, computed
                // above, so the right panel section must run before this one.
                bot.mapXStart = right.mapWidth;
                bot.mapWidth = (float)StkBottomPanel.Bounds.Width;
                // The distance from the map's top to the bottom panel's top, as a percentage of
                // the root height.
                bot.mapHeight = (float)((StkBottomPanel.Y - globalMap.Y) / (float)root.Height) * 100;
            }
            else
            {
                bot.mapYStart = (float)globalMap.Bounds.Y;
                bot.mapXStart = right.mapWidth;
                bot.mapWidth = (float)StkBottomPanel.Bounds.Width;
                // controlsYStart is set only while the panel is hidden, as the percentage of the
                // page above it.
                bot.controlsYStart = (float)((StkBottomPanel.Y) / (float)root.Height) * 100;
                // The share of the page below the bottom panel's top: with the panel at Y 600 of a
                // root 800 high, 100 - 75 = 25.
                bot.mapHeight = 100 - ((float)((StkBottomPanel.Y) / (float)root.Height) * 100);
            }

            if (left.controlsVisible == true)
            {
                left.mapYStart = (float)((globalMap.Bounds.Y) / (float)root.Height) * 100;
                // The left panel's width as a percentage; the map takes the rest. A 200-wide panel
                // in an 800-wide root gives a start of 25 and a width of 75.
                left.mapXStart = (float)((StkLeftPanel.Bounds.Width) / (float)root.Width) * 100;
                left.mapWidth = (100 - left.mapXStart);
                // The vertical extent comes from the map's own bounds, so it follows whatever
                // space the layout gives the map.
                left.mapHeight = (float)((globalMap.Bounds.Height / (float)root.Height) * 100);
            }
            else
            {
                left.mapYStart = (float)((globalMap.Bounds.Y) / (float)root.Height) * 100;
                left.mapXStart = 0;
                left.mapWidth = 100;
                left.mapHeight = (float)((globalMap.Bounds.Height / (float)root.Height) * 100);
            }
            // The positions are applied first, and only then is the map UI refreshed, so the
            // refresh uses the new regions.
            globalMap.SetMapPosition(selectedControlID);
            globalMap.UpdateMapsUI();
        }

        // Function to check close conditions or update ui if required
        private void Map_OnGEToggle(bool forceClose)
        {
            // A forced close only hides the GE panel. It neither informs the map nor recomputes
            // bounds.
            if (forceClose == true)
            {
                StkGEPanel.IsVisible = false;
            }
            else
            {
                // A normal call toggles the panel and sets the map's control to match, then
                // reflows the regions straight away.
                if (StkGEPanel.IsVisible == true)
                {
                    globalMap.ControlChanged(ControlID.None);
                    StkGEPanel.IsVisible = false;
                }
                else
                {
                    globalMap.ControlChanged(ControlID.BlackScreen);
                    StkGEPanel.IsVisible = true;
                }
                UpdateBounds();

            }
            // The right panel always mirrors the GE panel, in both paths.
            StkRightPanel.IsVisible = StkGEPanel.IsVisible;
        }

        private void AdjustPanels()
        {
            // Recomputes the map regions without changing any panel.
            UpdateBounds();
        }

        /// <summary>
        /// Unlike Map_OnGEToggle, this toggles the panel without calling UpdateBounds. Bounds
        /// change here only if a SizeChanged handler fires. The panel holds the GPX editor, made by
        /// the first tap; the right panel shows while it does.
        /// </summary>
        private void GETapped(object sender, EventArgs e)
        {
            // The editor is created on the first tap only; later taps reuse the same child.
            if (StkGEPanel.Children.Count == 0)
                StkGEPanel.Children.Add(new GEPanel());
            if (StkGEPanel.IsVisible == true)
            {
                StkGEPanel.IsVisible = false;
                globalMap.ControlChanged(ControlID.None);
            }
            else
            {
                StkGEPanel.IsVisible = true;
                globalMap.ControlChanged(ControlID.BlackScreen);
            }
            StkRightPanel.IsVisible = StkGEPanel.IsVisible;
        }
        private void FindTapped(object sender, EventArgs e)
        {
            // The find window is opened by App; this page does nothing else.
            App.ShowFindWindow();
        }

        private void GMTapped(object sender, EventArgs e)
        {
            // The returned task is discarded, so the handler returns without waiting for the
            // manager to open.
            _ = App.ShowGpxManagerAsync();
        }

        private void PrinterTapped(object sender, EventArgs e)
        {
            // When App.rtbPrinter is null, the tap does nothing.
            if (App.rtbPrinter != null)
                App.rtbPrinter.EnableKRT2Printer();
        }
        // Button event handler for the hamberger os quick action buttons
        private void SettingsTapped(object sender, EventArgs e)
        {
            // The left panel toggles between hidden with no selection and shown with the Quick
            // controls. CloseLeftPanelTapped does the same, including opening the panel when it is
            // hidden.
            if (StkLeftPanel.IsVisible == true)
            {
                globalMap.MapControlsSelectionChanged(ControlID.None);
                StkLeftPanel.IsVisible = false;

            }
            else
            {
                globalMap.MapControlsSelectionChanged(ControlID.Quick);
                StkLeftPanel.IsVisible = true;
            }

        }
        // Button event handler for the hamberger Textbox buttons
        public void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // An empty or null note only toggles the left panel in Textbox mode. A note with text
            // goes through the saving steps instead.
            if (NotesMainText.Text == null || NotesMainText.Text == String.Empty)
            {
                if (StkLeftPanel.IsVisible == true)
                {
                    globalMap.MapControlsSelectionChanged(ControlID.None);
                    StkLeftPanel.IsVisible = false;
                }
                else
                {
                    globalMap.MapControlsSelectionChanged(ControlID.Textbox);
                    StkLeftPanel.IsVisible = true;
                }
            }
            else
            {
                // No filename so show save Dialog
                if (UserInfo.FileName == null)
                {
                    try
                    {
                        // With no file name, the default database is opened. The using block
                        // disposes the realm when the check ends.
                        Realm realm = DBShareRealm.ConnectWithDB();
                        using (realm)
                        {
                            // With no metadata record, SaveFile opens with its second argument
                            // true. With metadata, the dialog opens only if the exact text is not
                            // stored yet.
                            var meta = realm.All<MetadataDBModel>().FirstOrDefault();
                            if (meta != null)
                            {

                                // The match is exact text equality, so any edit counts as a new
                                // note.
                                string[] dbItems = realm.All<TextNotesDBModel>().Select(S => S.text).Where(D => D == NotesMainText.Text).ToArray();

                                if (dbItems.Count() == 0)
                                {
                                    // The modal is not awaited; the handler returns while the
                                    // dialog is still open.
                                    Navigation.PushModalAsync(new SaveFile(globalMap), true);
                                }
                                else
                                {
                                    UserInfo.TextSaved = true;
                                }
                            }
                            else
                            {
                                Navigation.PushModalAsync(new SaveFile(globalMap, true), true);
                            }
                        }

                    }
                    catch (Exception E)
                    { }
                }
                else
                {
                    string[] dbItems;
                    // With a file name, the note is checked against the current file's database.
                    Realm realm = DBShareRealm.ConnectWithDB(UserInfo.CurrentFilePath);
                    using (realm)
                    {
                        dbItems = realm.All<TextNotesDBModel>().Select(S => S.text).Where(D=> D == NotesMainText.Text).ToArray();

                        // Text already stored only sets the saved flag, so repeated taps add no
                        // duplicates.
                        if (dbItems.Length > 0)
                        {
                            UserInfo.TextSaved = true;
                        }
                        else
                        {
                            TextNotesDBModel item = new TextNotesDBModel();
                            item.text = NotesMainText.Text;
                            // Every new note is stored with id 1.
                            item.id = 1;
                            // Realm only accepts additions inside a write transaction, so Add runs
                            // in Write.
                            realm.Write(() =>
                            {
                                realm.Add(item);
                            });
                            UserInfo.TextSaved = true;
                        }
                    }
                }
            }
        }
        // Button event handler for closing the left panel
        public void CloseLeftPanelTapped(object sender, EventArgs e)
        {
            if (StkLeftPanel.IsVisible == true)
            {
                globalMap.MapControlsSelectionChanged(ControlID.None);
                StkLeftPanel.IsVisible = false;
            }
            else
            {
                globalMap.MapControlsSelectionChanged(ControlID.Quick);
                StkLeftPanel.IsVisible = true;
            }
        }
        // Button event handler for the hamberger Textbox buttons
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // Follows the same steps as TapGestureRecognizer_Tapped: toggle the panel for empty
            // text, otherwise check the note against the default or current file's database and
            // save it or open SaveFile.
            if (NotesMainText.Text == null || NotesMainText.Text == String.Empty)
            {
                if (StkLeftPanel.IsVisible == true)
                {
                    globalMap.MapControlsSelectionChanged(ControlID.None);
                    StkLeftPanel.IsVisible = false;
                }
                else
                {
                    globalMap.MapControlsSelectionChanged(ControlID.Textbox);
                    StkLeftPanel.IsVisible = true;
                }
            }
            else
            {
                // No filename so show save Dialog
                if (UserInfo.FileName == null)
                {
                    try
                    {
                        Realm realm = DBShareRealm.ConnectWithDB();
                        using (realm)
                        {
                            var meta = realm.All<MetadataDBModel>().FirstOrDefault();
                            if (meta != null)
                            {

                                string[] dbItems = realm.All<TextNotesDBModel>().Select(S => S.text).Where(D => D == NotesMainText.Text).ToArray();

                                if (dbItems.Count() == 0)
                                {
                                    Navigation.PushModalAsync(new SaveFile(globalMap), true);
                                }
                                else
                                {
                                    UserInfo.TextSaved = true;
                                }
                            }
                            else
                            {
                                Navigation.PushModalAsync(new SaveFile(globalMap, true), true);
                            }
                        }

                    }
                    catch (Exception E)
                    { }
                }
                else
                {
                    string[] dbItems;
                    Realm realm = DBShareRealm.ConnectWithDB(UserInfo.CurrentFilePath);
                    using (realm)
                    {
                        dbItems = realm.All<TextNotesDBModel>().Select(S => S.text).Where(D => D == NotesMainText.Text).ToArray();

                        if (dbItems.Length > 0)
                        {
                            UserInfo.TextSaved = true;
                        }
                        else
                        {
                            TextNotesDBModel item = new TextNotesDBModel();
                            item.text = NotesMainText.Text;
                            item.id = 1;
                            realm.Write(() =>
                            {
                                realm.Add(item);
                            });
                            UserInfo.TextSaved = true;
                        }
                    }
                }
            }

        }
        // Button event handler for the hamberger os normal and more buttons
        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            // The main panel toggles between None and Normal through ControlChanged, whereas the
            // left panel handlers use MapControlsSelectionChanged.
            if (StkMainPanel.IsVisible == true)
            {
                globalMap.ControlChanged(ControlID.None);
                StkMainPanel.IsVisible = false;
            }
            else
            {
                globalMap.ControlChanged(ControlID.Normal);
                StkMainPanel.IsVisible = true;
            }
        }

    }
}
