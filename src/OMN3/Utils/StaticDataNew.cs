/*
 * Holds application-wide map and UI state as static fields: panel toggle callbacks, the current
 * datum, session and login flags, keyboard and mouse state, and what the map cursor is over. The
 * SetAbove* methods record a hover target by setting Above to one enum value and filling in the
 * matching GPX, route, track, segment and waypoint fields, while clearing some fields that belong
 * to other targets. The static constructor creates a one-minute timer whose handler saves each
 * changed GPX through IDatabaseService when the network is available and the user is logged in.
 * The timer is only created and wired here; starting it is left to other code.
 */
using ALVATIA.Grids;
using ALVATIA.Grids.GPs;
using ALVATIA.Map;
using OMN3.Services;
using OMN3.ViewModels;
using TelreTra.Azure;
using TelreTra.DataObject;
using TelreTra.Interfaces;
using TelreTra.Interfaces.CoreWindows;
using TelreTra.Services;
using TelreTra.Utils;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Forms;
using OMN3.UI;
using ID = OMN3.Services.StateSettingsService.ID;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AppCenter.Crashes;

namespace OMN3.Utils
{
    public static class StaticDataNew
    {
        /// <summary>
        /// Signature for the callback stored in LoadMapsDropDown.
        /// </summary>
        public delegate Task LoadMapsDropDownDelegate();

        /// <summary>
        /// Signature shared by RightPanelToggle and LeftPanelToggle; the caller passes the panel to
        /// toggle.
        /// </summary>
        public delegate Task PanelToggleDelegate(PanelType panelType);

        /// <summary>
        /// The kind of map object under the cursor, stored in Above; SetClear puts it back to None.
        /// </summary>
        public enum SetAbove { None, GPX, Waypoints, Waypoint, Route, RouteWaypoint, RouteArc, Track, TrkSegWaypoint, TrackSeg, TrkSegArc }

        /// <summary>
        /// Readonly, so the instance built in the static constructor is the only one; being public
        /// lets callers start and stop it.
        /// </summary>
        public static readonly Timer AutoSaveTimer;

        private static string _lockedOrientation = string.Empty;

        /// <summary>
        /// Backing field for Map, null until something assigns it.
        /// </summary>
        private static IMMC _Map = null;

        public static bool AndroidThemeReload;

        public static bool AddingWpToLine = false;

        // The Icon Manager Application will set this (if invoked) to tell what it is doing.
        public static SelectCommandEnum SelectedIconManagerMode = SelectCommandEnum.None;

        public static PanelType PreviousPanel = PanelType.IconManager;

        public static PanelType CurrentPanel = PanelType.None;

        /// <summary>
        /// These delegate fields are null until other code assigns them, so each invoker has to
        /// handle the unassigned case.
        /// </summary>
        public static Action<bool> MapFocusChanged;

        public static PanelToggleDelegate RightPanelToggle;

        public static PanelToggleDelegate LeftPanelToggle;

        public static Action<PanelType> PanelToggle;

        public static Action<bool> OnGEToggle;

        public static LoadMapsDropDownDelegate LoadMapsDropDown;

        public static GPDatum CurrentDatum;

        /// <summary>
        /// Starts at 0, meaning no correction until it is set.
        /// </summary>
        public static int MagneticVariation = 0;

        public static int DemoUserId = 1;

        public static PixelPoint LastPosition = new PixelPoint();

        public static SMViewModel SMViewModel;

        private static bool _showProfile = false;

        /// <summary>
        /// Created when the class is first used; InitPartial then initialises it.
        /// </summary>
        public static SessionObject Session = new SessionObject();

        private static readonly AzureCredential urls = new AzureCredential();

        /// <summary>
        /// Not created here, so it stays null until assigned.
        /// </summary>
        public static System.Collections.Generic.HashSet<int> PkgDownloadedMapIds;

        public static Action RoutePlottingUpdate;

        private static bool _plottingRoute = false;

        /// <summary>
        /// Written by SetClear and by each SetAbove* method; the other Above* fields are meaningful
        /// only together with this value.
        /// </summary>
        public static SetAbove Above = SetAbove.None;

        private static ID lastCall = ID.Get_MouseOverWaypointSel;

        private static StatisticsViewModel _statisticsViewModel;

        private static int _waypointNumber = 0;

        private static bool _isMapFocused = false;

        public static string LockedOrientation { set => _lockedOrientation = value; }

        public static IMMC Map { get => _Map; set => _Map = value; }

        public static bool IsMapFocused { set => _isMapFocused = value; }

        /// <summary>
        /// A get-only static auto-property that neither an initializer nor the static constructor
        /// assigns, so it keeps its default value of false.
        /// </summary>
        public static bool AllowEdit { get; }

        private static bool _MouseOverButtonsPanel = false;

        private static bool _MouseOverZoomPanel = false;

        private static bool _DontSaveSettings = false;

        private static bool _LoggedIn = false;

        private static GPGrid_WGS84 _FindPlaceResult;

        private static bool _ForceRepaint = true;

        private static bool _ForceRepaintNoForceRedraw = true;

        private static double _PrintablePaperSizeW = 600.0;

        private static double _PrintablePaperSizeH = 600.0;

        private static string _PrintLogoText = "";

        private static byte[] _PrintLogo = null;

        private static bool _MouseDownOverProfile = false;

        private static bool _StartupComplete = false;

        private static CoreDeviceServices _DeviceServices;

        private static bool _SyncRunning = false;

        static string _OMNRemovableDrivePath = string.Empty;

        static bool _ShiftDown = false;

        static bool _CtrlKeyDown = false;

        static bool? _RightMouseDown = null;

        static Waypoint _SelectedRouteArc1 = null;

        private static GPX _AboveGPX = null;

        private static Route _AboveRoute = null;

        private static Track _AboveTrack = null;

        private static trkseg _AboveTrkSeg = null;

        private static string _GMSelectedFolder = string.Empty;

        static Waypoint _AboveRouteArc1 = null;

        static bool _GrabHandleSelected = false;

        static Waypoint _MovingWaypoint = null;

        static Waypoint _WaypointToAdd = null;

        static DirtyCollection<Waypoint> _WpListCopy = null;

        public static bool MouseOverButtonsPanel { set => _MouseOverButtonsPanel = value; }

        public static bool MouseOverZoomPanel { set => _MouseOverZoomPanel = value; }

        public static bool DontSaveSettings { set => _DontSaveSettings = value; }

        /// <summary>
        /// Read by the autosave handler and by StartupHelper.StartupSync, and both skip network
        /// work while it is false.
        /// </summary>
        public static bool LoggedIn { get => _LoggedIn; set => _LoggedIn = value; }

        public static GPGrid_WGS84 FindPlaceResult { get => _FindPlaceResult; set => _FindPlaceResult = value; }

        public static bool ForceRepaint { set => _ForceRepaint = value; }

        public static bool ForceRepaintNoForceRedraw { set => _ForceRepaintNoForceRedraw = value; }

        public static double PrintablePaperSizeW { set => _PrintablePaperSizeW = value; }

        public static double PrintablePaperSizeH { set => _PrintablePaperSizeH = value; }

        public static string PrintLogoText { set => _PrintLogoText = value; }

        public static byte[] PrintLogo { set => _PrintLogo = value; }

        public static bool MouseDownOverProfile { set => _MouseDownOverProfile = value; }

        public static bool ShowProfile { set => _showProfile = value; }

        public static bool StartupComplete { set => _StartupComplete = value; }

        public static CoreDeviceServices DeviceServices { set => _DeviceServices = value; }

        public static bool SyncRunning { set => _SyncRunning = value; }

        public static string OMNRemovableDrivePath { set => _OMNRemovableDrivePath = value; }

        public static bool ShiftDown { set => _ShiftDown = value; }

        public static bool CtrlKeyDown { set => _CtrlKeyDown = value; }

        public static bool? RightMouseDown { set => _RightMouseDown = value; }

        public static bool PlottingRoute { set => _plottingRoute = value; }

        public static Waypoint SelectedRouteArc1 { set => _SelectedRouteArc1 = value; }

        /// <summary>
        /// Unlike SelectedRouteArc1, this and AboveWaypoint are auto-properties that can also be
        /// read.
        /// </summary>
        public static Waypoint SelectedRouteArc2 { set; get; }

        public static Waypoint AboveWaypoint { set; get; }

        public static string GMSelectedFolder { set => _GMSelectedFolder = value; }

        /// <summary>
        /// The private setter means only the SetAbove* methods of this class change it, while any
        /// code can read it.
        /// </summary>
        public static GPX AboveGPX { get => _AboveGPX; private set => _AboveGPX = value; }

        public static Route AboveRoute { set => _AboveRoute = value; }

        public static Track AboveTrack { set => _AboveTrack = value; }

        public static trkseg AboveTrkSeg { set => _AboveTrkSeg = value; }

        public static Waypoint AboveRouteArc1 { set => _AboveRouteArc1 = value; }

        public static bool GrabHandleSelected { set => _GrabHandleSelected = value; }

        public static Waypoint MovingWaypoint { set => _MovingWaypoint = value; }

        public static Waypoint WaypointToAdd { set => _WaypointToAdd = value; }

        /// <summary>
        /// Assigning here replaces the stored copy in _WpListCopy; the SetAbove*Waypoint methods
        /// set it to null.
        /// </summary>
        public static DirtyCollection<Waypoint> WaypointList { set => _WpListCopy = value; }

        /// <summary>
        /// The autosave looks for changed GPX once a minute, from when it is started.
        /// </summary>
        static StaticDataNew()
        {
            // 60000 ms is one minute; System.Timers.Timer repeats by default, so Elapsed fires
            // every minute once the timer is started.
            AutoSaveTimer = new Timer(60000);
            // The static constructor runs once, so the handler is attached exactly once.
            AutoSaveTimer.Elapsed += OnTimedEvent;
        }

        public static void InitPartial()
        {
            // Initialises the session object that was created in the field initializer.
            Session.Init();
        }

        /// <summary>
        /// Handles Elapsed on a thread-pool thread; the timer does not await this async void
        /// method, so a new tick can start while saves from the previous tick are still running.
        /// </summary>
        async private static void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            // ToList takes a snapshot of the changed GPX, so changes to GPXManager.GPXS during the
            // awaits below do not affect the loop.
            List<GPX> dirties = GPXManager.GPXS.Where(x => x.IsDirty).ToList();
            IDatabaseService databaseService = App.serviceProvider.GetRequiredService<IDatabaseService>();
            // With nothing changed, no network or not logged in, the tick does nothing and the
            // changed GPX wait for a later tick.
            if ((dirties.Count > 0) && StaticData.NetworkIsAvailable && StaticDataNew.LoggedIn)
            {
                foreach (GPX dirty in dirties)
                {
                    // If the Log does not have a track yet, we cannot save it.
                    if (dirty.Id.Id != -3619)
                    {
                        Debug.WriteLine("AUTOSAVE BEFORE TRACK SAVE");
                        // A save that fails is reported, and the other changed GPX are still saved.
                        try
                        {
                            // Saves run one after another, each awaited before the next starts.
                            await databaseService.TrackSave(dirty.FileName, dirty, false, true);
                        }
                        catch (Exception ex)
                        {
                            // Reports the failure to App Center Crashes rather than rethrowing,
                            // which would otherwise escape from an async void method.
                            Crashes.TrackError(ex);
                        }
                    }
                }
            }
        }

        public static void SetClear()
        {
            // Resets only the kind; the GPX, route, track and waypoint fields keep their last
            // values.
            Above = StaticDataNew.SetAbove.None;
        }

        // Each time our cursor is moved around the Map, this is called.
        public static void MouseOverWaypoint(Waypoint waypoint)
        {
            // Changes only AboveWaypoint; Above and the other target fields stay as they were.
            AboveWaypoint = waypoint;
        }

        /// <summary>
        /// Marks a route segment between wp1 and wp2 as the hover target; AboveWaypoint is cleared
        /// so that only the two arc endpoints describe the hovered waypoints.
        /// </summary>
        public static void SetAboveRouteArc(GPX aGPX, Route aRoute, Waypoint wp1, Waypoint wp2)
        {
            Above = SetAbove.RouteArc;

            AboveGPX = aGPX;
            AboveRoute = aRoute;
            SelectedRouteArc1 = wp1;
            SelectedRouteArc2 = wp2;
            AboveWaypoint = null;
        }

        /// <summary>
        /// Same as SetAboveRouteArc but for a track segment; it reuses the SelectedRouteArc fields
        /// for the two endpoints.
        /// </summary>
        public static void SetAboveTrkSegArc(GPX aGPX, Track aTrack, trkseg aTrkSeg, Waypoint wp1, Waypoint wp2)
        {
            Above = SetAbove.TrkSegArc;

            AboveGPX = aGPX;
            AboveTrack = aTrack;
            AboveTrkSeg = aTrkSeg;
            SelectedRouteArc1 = wp1;
            SelectedRouteArc2 = wp2;
            AboveWaypoint = null;
        }

        /// <summary>
        /// wp1 becomes both the hovered and the moving waypoint, and the arc endpoint and the
        /// waypoint list copy are cleared.
        /// </summary>
        public static void SetAboveRouteWaypoint(GPX aGPX, Route aRoute, Waypoint wp1, bool aGrabHandleSelected)
        {
            Above = SetAbove.RouteWaypoint;

            AboveGPX = aGPX;
            AboveRoute = aRoute;
            GrabHandleSelected = aGrabHandleSelected;
            AboveWaypoint = wp1;

            MovingWaypoint = wp1;

            SelectedRouteArc1 = null;
            WaypointList = null;
        }

        /// <summary>
        /// Track-segment version of SetAboveRouteWaypoint, which also records the track and
        /// segment.
        /// </summary>
        public static void SetAboveTrkSegWaypoint(GPX aGPX, Track aTrack, trkseg aTrkSeg, Waypoint wp1, bool aGrabHandleSelected)
        {
            Above = SetAbove.TrkSegWaypoint;

            AboveGPX = aGPX;
            AboveTrack = aTrack;
            AboveTrkSeg = aTrkSeg;
            GrabHandleSelected = aGrabHandleSelected;
            AboveWaypoint = wp1;

            MovingWaypoint = wp1;

            SelectedRouteArc1 = null;
            WaypointList = null;
        }

        /// <summary>
        /// Sets only the kind and the GPX; waypoint, route and track fields keep any earlier
        /// values.
        /// </summary>
        public static void SetAboveWaypoints(GPX aGPX)
        {
            Above = SetAbove.Waypoints;

            AboveGPX = aGPX;
        }

        /// <summary>
        /// Sets the moving waypoint but leaves AboveWaypoint unchanged, unlike the route and
        /// track-segment versions.
        /// </summary>
        public static void SetAboveWaypoint(GPX aGPX, Waypoint wp1, bool aGrabHandleSelected)
        {
            Above = SetAbove.Waypoint;

            AboveGPX = aGPX;
            GrabHandleSelected = aGrabHandleSelected;
            MovingWaypoint = wp1;

            WaypointList = null;
        }
    }
}
