/*
 * Code behind of the general mode page, which mirrors a GMViewModel onto controls by enabling,
 * dimming or hiding them. The constructor gives the view model a RefreshUI callback, which
 * broadcasts RefreshItemSource through MessagingCenter. Refresh first loads settings. It then sets
 * the controls from the connection state and from FAutoGun, ChkDOOverlay, the fix checks and
 * EngineMonitoring, correcting some view model values along the way. Last, it requests an update
 * of the general map layer on a worker thread. Any exception in Refresh is reported through App
 * Center Crashes.
 */
using Microsoft.AppCenter.Crashes;
using OMN3.Common;
using OMN3.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GM : ContentPage
    {
        #region Constructors ****************************************************

        public GM()
        {
            // InitializeComponent must run first, since gmView exists only after it and receives
            // the binding context below.
            this.InitializeComponent();
            this.Title = "General Mode";
            GMVM = new GMViewModel();
            // The view model calls this delegate to make the page broadcast a RefreshItemSource
            // message.
            GMVM.RefreshUI = RefreshUI;
            gmView.BindingContext = GMVM;
        }

        #endregion Constructors ****************************************************

        public void RefreshUI()
        {
            // Subscribers registered for RefreshItemSource from a GMViewModel sender receive it,
            // with GMVM as the sender.
            MessagingCenter.Send(GMVM, "RefreshItemSource");
        }

        public void Refresh()
        {
            try
            {
                // On macOS, Refresh leaves every control as it was.
                if (Device.RuntimePlatform == "macOS")
                {
                    return;
                }

                slidDepth.ShowLabels = false;
                slidDepthError.ShowLabels = false;
                slidCTD.ShowLabels = false;
                slidCTDError.ShowLabels = false;

                // The page is bound to the same view model that gmView already uses, before
                // GetSettings loads its settings.
                this.BindingContext = GMVM;
                GMVM.GetSettings();

                // While disconnected, these panels and lists are disabled or hidden and the tool
                // images dimmed to half opacity. Refresh itself never re-enables them or restores
                // full opacity.
                if (!OMN3.Droid.App.GetConnected())
                {
                    depthFFLayout.IsEnabled = false;
                    CTDFFLayout.IsEnabled = false;
                    listStrings.IsVisible = false;
                    listDOOverlay.IsVisible = false;
                    listBeaufort.IsVisible = false;
                    listWaves.IsVisible = false;
                    layoutDOApplied.IsEnabled = false;
                    layoutGGApplied.IsEnabled = false;
                    layoutFautogun.IsEnabled = false;
                    layoutFshowBathy.IsEnabled = false;
                    layoutFgridsView.IsEnabled = false;

                    imgClear.Opacity = 0.5;
                    imgAutoRot.Opacity = 0.5;
                    imgCalc.Opacity = 0.5;
                    imgLog.Opacity = 0.5;
                    imgSetSpot.Opacity = 0.5;
                    imgMove.Opacity = 0.5;
                    imgSignAction.Opacity = 0.5;
                    imgCapture.Opacity = 0.5;
                    imgFileMenu.Opacity = 0.5;
                    imgSettingsMenu.Opacity = 0.5;
                }

                // Full opacity needs an applied option that differs from the first entry of
                // BottomDOs and is found in that list; a null or first-entry value dims the image.
                // An option not found in the list leaves the opacity as it was.
                if (GMVM.AppliedDO != null && GMVM.AppliedDO != GMVM.BottomDOs[0].Option)
                {
                    LANUD appliedOption = GMVM.BottomDOs.Where(r => r.Option == GMVM.AppliedDO).FirstOrDefault();
                    if (appliedOption != null)
                    {
                        if (GMVM.BottomDOs.IndexOf(appliedOption) >= 0)
                        {
                            imgCalcBottomDO.Opacity = 1;
                        }
                    }
                }
                else
                {
                    imgCalcBottomDO.Opacity = 0.5;
                }

                // The same rule for gear factors, except that the first entry compared is from
                // Common.GearFactors while the lookup runs over GMVM.GearFactors.
                if (GMVM.AppliedGG != null && GMVM.AppliedGG != OMN3.Common.Common.GearFactors[0].Option)
                {
                    LANUD appliedOption = GMVM.GearFactors.Where(r => r.Option == GMVM.AppliedGG).FirstOrDefault();
                    if (appliedOption != null)
                    {
                        if (GMVM.GearFactors.IndexOf(appliedOption) >= 0)
                        {
                            imgGearActions.Opacity = 1;
                        }
                    }
                }
                else
                {
                    imgGearActions.Opacity = 0.5;
                }


                GMVM.GMPanelVisible = true;


                // The second argument is true for any engine monitoring mode other than NONE.
                GMVM._eng.GetEngineData(GMVM._OSInfo.UID, GMVM.EngineMonitoring != GMViewModel.EMonitoring.NONE);

                // An empty layer name becomes RecordNone here. When connected, the later check
                // turns it back to an empty string if LayerFishStuffMessage is RecordNone.
                if (GMVM.LayerFishstuff == "")
                {
                    GMVM.LayerFishstuff = Common.Common.RecordNone;
                }

                // For each optional right-hand panel whose feature is off, its check is cleared
                // only if the panel is also absent from RightView; a panel still listed keeps its
                // check. nPos only carries each IndexOf result.
                int nPos = 0;
                if (!GMVM.IsStrings)
                {
                    nPos = GMVM.RightView.IndexOf(GMViewModel.ERightView.Strings);
                    if (nPos < 0)
                    {
                        GMVM.ChkStrings = false;
                    }
                }

                if (!GMVM.IsDOOverlay)
                {
                    nPos = GMVM.RightView.IndexOf(GMViewModel.ERightView.DOOverlay);
                    if (nPos < 0)
                    {
                        GMVM.ChkDOOverlay = false;
                    }
                }

                if (!GMVM.IsBeaufort)
                {
                    nPos = GMVM.RightView.IndexOf(GMViewModel.ERightView.Beaufort);
                    if (nPos < 0)
                    {
                        GMVM.ChkBeaufort = false;
                    }
                }

                if (!GMVM.IsWaveHeight)
                {
                    nPos = GMVM.RightView.IndexOf(GMViewModel.ERightView.WaveHeight);
                    if (nPos < 0)
                    {
                        GMVM.ChkWaves = false;
                    }
                }

                // Assigns a new list with the same items, so RightView's setter receives a new
                // instance even though its contents are unchanged.
                GMVM.RightView = new List<GMViewModel.ERightView>(GMVM.RightView);

                // Unused features zero their sliders: the CTD sliders follow IsCTDUsed and the
                // depth sliders follow IsEngineUsed.
                if (GMVM.IsCTDUsed == false)
                {
                    slidCTD.Value = 0;
                    slidCTDError.Value = 0;
                }

                if (GMVM.IsEngineUsed == false)
                {
                    slidDepth.Value = 0;
                    slidDepthError.Value = 0;
                }

                if (OMN3.Droid.App.GetConnected())
                {
                    // The bare inner braces below are only scopes; each block runs whenever its
                    // enclosing branch does.
                    if (GMVM.FAutoGun)
                    {
                        // With FAutoGun set, the overlay step and then the three fix checks run in
                        // order, so later steps override earlier ones. With ChkDOOverlay and
                        // ChkFixDO both set, layoutDOApplied is disabled at the overlay step and
                        // enabled again by the ChkFixDO step.
                        if (GMVM.ChkDOOverlay)
                        {
                            imgDOOverlay2.Opacity = 1;
                            roFADecks.IsEnabled = true;
                            layoutFWindGun.IsEnabled = false;
                            layoutFshowBathy.IsEnabled = false;
                            layoutFgridsView.IsEnabled = false;
                            labelFhsv.IsEnabled = true;
                            imgFhsv.Opacity = 1;

                            {
                                labelDepthOverlayFixed.IsEnabled = false;
                                layoutDepthOverlayFixed.IsEnabled = false;
                                layoutDOApplied.IsEnabled = false;
                                labelDoppFixed.IsEnabled = false;
                                imgEditDOApplied.IsVisible = false;
                            }
                        }
                        else
                        {
                            imgDOOverlay2.Opacity = 0.5;
                            roFADecks.IsEnabled = false;
                            layoutFWindGun.IsEnabled = true;
                            layoutFshowBathy.IsEnabled = true;
                            layoutFgridsView.IsEnabled = true;
                            labelFhsv.IsEnabled = true;
                            imgFhsv.Opacity = 0.5;

                            {
                                layoutDOApplied.IsEnabled = true;
                            }
                        }

                        // Each fixed value keeps its applied layout enabled while its fix check is
                        // set. When the check is clear, the layout and label are disabled and the
                        // edit icon is hidden.
                        if (GMVM.ChkFixDO != false)
                        {
                            {
                                layoutDOApplied.IsEnabled = true;
                            }
                        }
                        else
                        {
                            {
                                labelDoppFixed.IsEnabled = false;
                                layoutDOApplied.IsEnabled = false;
                                imgEditDOApplied.IsVisible = false;
                            }
                        }

                        if (GMVM.ChkFixDensity != false)
                        {
                            {
                                layoutDensityApplied.IsEnabled = true;
                            }
                        }
                        else
                        {
                            {
                                labelDensityFixed.IsEnabled = false;
                                layoutDensityApplied.IsEnabled = false;
                                imgEditDensityApplied.IsVisible = false;
                            }
                        }

                        if (GMVM.ChkFixPressure != false)
                        {
                            {
                                layoutPressureApplied.IsEnabled = true;
                            }
                        }
                        else
                        {
                            {
                                labelPressureFixed.IsEnabled = false;
                                layoutPressureApplied.IsEnabled = false;
                                imgEditPressureApplied.IsVisible = false;
                            }
                        }
                    }
                    else
                    {
                        // Without FAutoGun the fix checks are not consulted: the DO applied layout
                        // ends disabled with its edit icon hidden, and the density and pressure
                        // layouts end enabled.
                        if (GMVM.ChkDOOverlay)
                        {
                            imgDOOverlay2.Opacity = 1;
                            roFADecks.IsEnabled = true;
                            layoutFWindGun.IsEnabled = false;
                            layoutFshowBathy.IsEnabled = false;
                            layoutFgridsView.IsEnabled = false;
                            labelFhsv.IsEnabled = true;
                            imgFhsv.Opacity = 1;

                            {
                                labelDepthOverlayFixed.IsEnabled = false;
                                labelDoppFixed.IsEnabled = false;
                                layoutDepthOverlayFixed.IsEnabled = false;
                                imgEditDOApplied.IsVisible = false;
                            }
                        }
                        else
                        {
                            imgDOOverlay2.Opacity = 0.5;
                            roFADecks.IsEnabled = false;

                            layoutFWindGun.IsEnabled = true;
                            layoutFshowBathy.IsEnabled = true;
                            layoutFgridsView.IsEnabled = true;
                            labelFhsv.IsEnabled = true;
                            imgFhsv.Opacity = 0.5;
                        }

                        {
                            labelDoppFixed.IsEnabled = false;
                            layoutDOApplied.IsEnabled = false;
                            imgEditDOApplied.IsVisible = false;
                            layoutDensityApplied.IsEnabled = true;
                            layoutPressureApplied.IsEnabled = true;
                        }
                    }

                    // NONE, or auto gun, stops both engine timers and hides both engine layers.
                    // Otherwise ETU and MAST each enable only their own timer and hide the other's
                    // layer.
                    if ((GMVM.EngineMonitoring == GMViewModel.EMonitoring.NONE) || (GMVM.FAutoGun))
                    {
                        ETUUpdateTimer.IsEnabled = false;
                        MRUpdateTimer.IsEnabled = false;
                        picMRStatus.Source = ImageSource.FromResource("Green");
                        picEtuStatus.Source = ImageSource.FromResource("Green");
                        lblMr.IsVisible = false;
                        lblEt.IsVisible = false;
                        // Visibility is written only when the layer is shown, so an already hidden
                        // layer is left alone.
                        if (GMVM.LayerMR.Visible)
                        {
                            GMVM.LayerMR.Visible = false;
                        }

                        if (GMVM.LayerETU.Visible)
                        {
                            GMVM.LayerETU.Visible = false;
                        }
                    }
                    else if (GMVM.EngineMonitoring == GMViewModel.EMonitoring.ETU)
                    {
                        ETUUpdateTimer.IsEnabled = true;
                        MRUpdateTimer.IsEnabled = false;
                        // The monitor not in use gets the Green status image and a hidden label,
                        // while the active one keeps whatever image it had.
                        picMRStatus.Source = ImageSource.FromResource("Green");
                        lblMr.IsVisible = false;
                        lblEt.IsVisible = true;
                        GMVM.LayerMR.Visible = false;
                    }
                    else if (GMVM.EngineMonitoring == GMViewModel.EMonitoring.MAST)
                    {
                        MRUpdateTimer.IsEnabled = true;
                        ETUUpdateTimer.IsEnabled = false;
                        picEtuStatus.Source = ImageSource.FromResource("Green");
                        lblMr.IsVisible = true;
                        lblEt.IsVisible = false;
                        GMVM.LayerETU.Visible = false;
                    }

                    if (GMVM.LayerFishStuffMessage == Common.Common.RecordNone)
                    {
                        GMVM.LayerFishstuff = "";
                    }
                }
                else
                {
                    // Disconnected is handled like NONE: both timers stop, both status images are
                    // Green and both engine layers are hidden.
                    ETUUpdateTimer.IsEnabled = false;
                    MRUpdateTimer.IsEnabled = false;
                    picMRStatus.Source = ImageSource.FromResource("Green");
                    picEtuStatus.Source = ImageSource.FromResource("Green");
                    lblMr.IsVisible = false;
                    lblEt.IsVisible = false;
                    if (GMVM.LayerMR.Visible)
                    {
                        GMVM.LayerMR.Visible = false;
                    }

                    if (GMVM.LayerETU.Visible)
                    {
                        GMVM.LayerETU.Visible = false;
                    }
                }

                // Both status layouts end hidden whichever branch ran; the branches above differ
                // only in timers, labels, images and layers.
                layoutETUStatus.IsVisible = false;
                layoutMRStatus.IsVisible = false;

                // Runs on the thread pool without being awaited, so its exceptions escape the
                // surrounding try, and Refresh returns before the layer update finishes.
                Task.Run(() => Statics.UpdateMapLayersCallback((int)Statics.EMapLayer.GENERAL, false));
            }
            catch (Exception ex)
            {
                // An exception stops Refresh partway, and controls already set keep their new
                // state.
                Crashes.TrackError(ex);
            }
        }

        public GMViewModel GMVM { get; private set; }

        private void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // DisplayAlert is not awaited, so the handler returns while the alert is still open.
            DisplayAlert("6 Footprints", "Version 2020.07.30.02", "Ok");
        }
    }
}
