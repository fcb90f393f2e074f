/*
 * A print settings panel that uses AppKit's print info and is bound to the shared
 * PrintingViewModel of App.rtbPrinter. Refresh fills the pickers from the view model's lists,
 * fills in defaults for unset selections and selects the matching items. Each picker and check
 * handler writes the user's choice back. Printing runs PrintMap on a worker thread, and its
 * Callback posts the page and percentage to the UI thread. The resulting PrintProgress change
 * drives the busy indicator through PropertyChanged. The click handler's finally block resets the
 * progress and hides the overlay.
 */
using AppKit;
using OMN3.Droid;
using OMN3.Printing;
using OMN3.Resources;
using OMN3.ViewModels;
using OMN3.ViewModels.MyMaps;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrintPanel : ContentView
    {
        public PrintPanel()
        {
            InitializeComponent();
            // Each new panel adds its own PropertyChanged handler to the shared view model.
            BindingContext = PrintingVM;
            PrintingVM.PropertyChanged += PrintingViewModel_PropertyChanged;
        }

        /// <summary>
        /// The app printer's settings and progress.
        /// </summary>
        private PrintingViewModel PrintingVM => App.rtbPrinter.PrintingVM;

        private void PrintingViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Two passes set the indicator. The first sets the progress fraction; the second sets
            // the page title or hides the indicator. With TotalPages at 0, the indicator ends
            // hidden even when progress was set.
            if (e.PropertyName == "PrintProgress")
            {
                // A percentage from 1 to 100 becomes the 0 to 1 fraction the indicator takes; for
                // example, 45 gives 0.45. A value of zero or above 100 leaves ProgressValue as it
                // was.
                if (PrintingVM.PrintProgress > 0 && PrintingVM.PrintProgress <= 100)
                {
                    double p = PrintingVM.PrintProgress;
                    p /= 100;
                    if (p >= 0 && p <= 1)
                    {
                        busyIndicator.ProgressValue = p;
                        busyIndicator.IsVisible = true;
                        busyIndicator.IsBusy = true;
                    }
                    else
                    {
                        busyIndicator.IsVisible = false;
                        busyIndicator.IsBusy = false;
                    }
                }


                if (PrintingVM.TotalPages > 0)
                {
                    busyIndicator.IsVisible = true;
                    busyIndicator.IsBusy = true;
                    // For example, CurrentPage 3 and TotalPages 10 give "Print Progress: Page: 3
                    // of 10".
                    busyIndicator.Title = "Print Progress: Page: " + PrintingVM.CurrentPage.ToString() + " of " + PrintingVM.TotalPages.ToString();
                }
                else
                {
                    busyIndicator.IsVisible = false;
                    busyIndicator.IsBusy = false;
                }
            }
        }

        private void ChkPrintToScale_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Print to scale with the Print Image layout is allowed only when neither the map
            // scale nor the zoom is Auto.
            if (chkPrintToScale.IsChecked == true)
            {
                if (PrintingVM.PageLayoutSelection == "Print Image")
                {
                    if (PrintingVM.MapScaleSelection == "Auto")
                    {
                        // Setting IsChecked back to false raises this handler again, and that pass
                        // stores false in PrintToScale, so the early return still leaves the view
                        // model matching the box.
                        chkPrintToScale.IsChecked = false;
                        Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.PrintImageZoomMustBeManual, AppResources.OK);
                        return;
                    }

                    if (PrintingVM.ZoomSelection == "Auto")
                    {
                        chkPrintToScale.IsChecked = false;
                        Application.Current.MainPage.DisplayAlert(AppResources.Error, AppResources.PrintImageZoomMustBeManual, AppResources.OK);
                        return;
                    }
                }
            }

            // Reached when the box is unchecked, or when checking it passed the tests above.
            PrintingVM.PrintToScale = chkPrintToScale.IsChecked;
        }

        private async void BtnPrint_Clicked(object sender, EventArgs e)
        {
            // When progress is at zero, this disables the print button and scroll view before the
            // work starts.
            ShowProgressbar();
            // PrintMap runs on a thread-pool thread, so Callback hands its progress to the UI
            // thread, where the PropertyChanged handler updates the indicator.
            Task t = Task.Run(() => PrintingVM._printing.PrintMap(Callback));

            // The await resumes on the UI thread, after the progress Callback queued there.
            // Exceptions from PrintMap surface here and are shown to the user.
            try
            {
                await t; // await with continue on captured context...
            }
            catch (Exception ex)
            {
                await App.AlertAsync(ex.Message);
            }
            finally
            {
                // Runs after success or failure, re-enabling the controls and zeroing progress for
                // the next print.
                HideProgressbar();
            }
        }

        public async void Refresh()
        {
            try
            {
                scrollViewMain.HeightRequest = DeviceInfo.ScreenHeight - 1;

                // Item sources are set before the selections, since each SelectedIndex below
                // indexes into them.
                PickerOrientation.ItemsSource = PrintingVM.Orientations;
                PickerOverlap.ItemsSource = PrintingVM.Overlaps;
                PickerPageLayout.ItemsSource = PrintingVM.PageLayouts;
                PickerZoom.ItemsSource = PrintingVM.ZoomValues;
                PickerScale.ItemsSource = PrintingVM.ScaleValues;
                PickerMapType.ItemsSource = PrintingVM.MapTypes;
                PickerPrinter.ItemsSource = PrintingVM.Printers;

                PswitchSpots.IsToggled = PrintingVM.PrintSpots;
                ChkShowGlobalGrid.IsChecked = PrintingVM.ShowGlobalGrid;
                ChkShowPageBoundaries.IsChecked = PrintingVM.ShowPageBoundaries;
                // Setting this box runs ChkPrintToScale_CheckedChanged, which can clear the box
                // again and show the error if Print Image is selected with an Auto map scale or
                // zoom.
                chkPrintToScale.IsChecked = PrintingVM.PrintToScale;

                // Unset selections get defaults before the lookups below; a default that is not in
                // its list still falls to index 0.
                if (PrintingVM.OrientationSelection == null) { PrintingVM.OrientationSelection = "Portrait"; }
                if (PrintingVM.OverlapSelection == null) { PrintingVM.OverlapSelection = "0"; }
                if (PrintingVM.PageLayoutSelection == null) { PrintingVM.PageLayoutSelection = "Print Page"; }
                if (PrintingVM.ZoomSelection == null) { PrintingVM.ZoomSelection = "16"; }
                if (PrintingVM.ScaleSelection == null) { PrintingVM.ScaleSelection = "Medium Detail"; }
                if (PrintingVM.MapScaleSelection == null) { PrintingVM.MapScaleSelection = "Manual"; }
                if (PrintingVM.MapType == null) { PrintingVM.MapType = OMN3.Common.Common.MapType.Google; }

                // IndexOf gives -1 for a value not in its list, and that maps to the first item
                // below. The map type is matched by its enum name.
                int IndexOrientation = PrintingVM.Orientations.IndexOf(PrintingVM.OrientationSelection);
                int IndexOverlap = PrintingVM.Overlaps.IndexOf(PrintingVM.OverlapSelection);
                int IndexPageLayout = PrintingVM.PageLayouts.IndexOf(PrintingVM.PageLayoutSelection);
                int IndexZoom = PrintingVM.ZoomValues.IndexOf(PrintingVM.ZoomSelection);
                int IndexScale = PrintingVM.ScaleValues.IndexOf(PrintingVM.ScaleSelection);
                int IndexScaleType = PrintingVM.MapScaleTypes.IndexOf(PrintingVM.MapScaleSelection);
                int IndexMapType = PrintingVM.MapTypes.IndexOf(PrintingVM.MapType.ToString());
                int IndexPrinter = PrintingVM.Printers.IndexOf(PrintingVM.SelectedPrinter);

                // A changed SelectedIndex raises the picker's handler, which writes Items[index]
                // back, so a stored value missing from its list is replaced by the first item.
                PickerOrientation.SelectedIndex = IndexOrientation < 0 ? 0 : IndexOrientation;
                PickerOverlap.SelectedIndex = IndexOverlap < 0 ? 0 : IndexOverlap;
                PickerPageLayout.SelectedIndex = IndexPageLayout < 0 ? 0 : IndexPageLayout;
                PickerZoom.SelectedIndex = IndexZoom < 0 ? 0 : IndexZoom;
                PickerScale.SelectedIndex = IndexScale < 0 ? 0 : IndexScale;
                PickerMapType.SelectedIndex = IndexMapType < 0 ? 0 : IndexMapType;
                PickerPrinter.SelectedIndex = IndexPrinter < 0 ? 0 : IndexPrinter;
                // An exception anywhere above is swallowed without notice and skips the remaining
                // steps, including this paper size read.
                PageSetup();
            }
            catch (Exception ex)
            {

            }
        }

        private void PickerOrientation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Guards against an empty picker. The zoom, map type and printer handlers skip a
            // SelectedIndex of -1, which their lists, built afresh on each Refresh, give; the
            // others index Items directly.
            if (PickerOrientation.Items.Count > 0)
            {
                PrintingVM.OrientationSelection = PickerOrientation.Items[PickerOrientation.SelectedIndex];
            }
        }

        private void PickerOverlap_SelectedIndexChanged(object sender, EventArgs e)
        {
            PrintingVM.OverlapSelection = PickerOverlap.Items[PickerOverlap.SelectedIndex];
        }

        private void PickerPageLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            PrintingVM.PageLayoutSelection = PickerPageLayout.Items[PickerPageLayout.SelectedIndex];
        }

        private void PickerZoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerZoom.SelectedIndex >= 0)
            {
                PrintingVM.ZoomSelection = PickerZoom.Items[PickerZoom.SelectedIndex];
            }
        }

        private void PickerScale_SelectedIndexChanged(object sender, EventArgs e)
        {
            PrintingVM.ScaleSelection = PickerScale.Items[PickerScale.SelectedIndex];
        }

        private void PickerMapType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerMapType.SelectedIndex >= 0)
            {
                // The item text is converted back to the enum, mirroring the ToString that Refresh
                // uses to find the index.
                PrintingVM.MapType = PickerMapType.Items[PickerMapType.SelectedIndex].ToEnum<OMN3.Common.Common.MapType>();
            }
        }

        private void PickerPrinter_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (PickerPrinter.SelectedIndex >= 0)
            {
                PrintingVM.SelectedPrinter = PickerPrinter.Items[PickerPrinter.SelectedIndex];
            }
        }

        /// <summary>
        /// Invoked by PrintMap on its thread with the current page and a percentage, which are set
        /// on the UI thread, the page first, so the title built from the PrintProgress change
        /// shows this page.
        /// </summary>
        private void Callback(int page, int progress)
        {
            // BeginInvokeOnMainThread queues the update and returns at once, so PrintMap does not
            // wait for the UI.
            Device.BeginInvokeOnMainThread(() =>
            {
                PrintingVM.CurrentPage = page;
                PrintingVM.PrintProgress = progress;
            });
        }

        /// <summary>
        /// Show the progess bar
        /// </summary>
        private void ShowProgressbar()
        {
            System.Diagnostics.Debug.WriteLine(PrintingVM.PrintProgress);

            // The overlay is set up only while no progress is recorded; HideProgressbar zeroes
            // PrintProgress so that each new print passes this check.
            if (PrintingVM.PrintProgress <= 0)
            {
                busyIndicator.IsVisible = true;
                busyIndicator.IsBusy = true;
                busyIndicator.IsActive = true;
                busyIndicator.IsEnabled = true;
                busyIndicator.AnimationType = AnimationTypes.CircularMaterial;
                busyIndicator.AnimationSpeed = 5;
                busyIndicator.VisualTheme = VisualTheme.Dark;
                busyIndicator.Foreground = Color.FromHex(OMN3.Common.Common.OMNYellowColor);
                // The scroll view and the print button are disabled so that settings cannot change
                // and a second print cannot start mid-print.
                scrollViewMain.IsEnabled = false;
                gridMain.BackgroundColor = Color.FromRgba(128, 128, 128, 128);
                btnPrint.IsEnabled = false;
            }
        }

        /// <summary>
        /// Hide the progress bar
        /// </summary>
        private void HideProgressbar()
        {
            // The next print starts from no progress, so ShowProgressbar sets up the overlay again.
            PrintingVM.TotalPages = 0;
            PrintingVM.PrintProgress = 0;
            busyIndicator.IsVisible = false;
            busyIndicator.IsBusy = false;
            busyIndicator.IsActive = false;
            busyIndicator.IsEnabled = false;
            busyIndicator.ProgressValue = 0;
            busyIndicator.Title = "";
            busyIndicator.BackgroundColor = Color.Transparent;
            scrollViewMain.IsEnabled = true;
            gridMain.BackgroundColor = Color.Transparent;
            btnPrint.IsEnabled = true;
        }

        /// <summary>
        /// Takes the page's paper from the printer's print info.
        /// </summary>
        private void PageSetup()
        {
            PrintingVM.PaperSize = NSPrintInfo.SharedPrintInfo.PaperSize;
        }

        /// <summary>
        /// Print the map
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Both arguments are null, and the click handler does not use them. The async void
            // handler returns at its first await, so this handler returns before printing ends.
            BtnPrint_Clicked(null, null);
        }
    }
}
