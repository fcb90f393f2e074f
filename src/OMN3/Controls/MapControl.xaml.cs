using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using ALVATIA.Grids.GPs;
using ALVATIA.Map;
using OMN2Core.RTB;
using OMN3.Map;
using TelreTra.Interfaces;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using static OMN2Core.RTB.RTB;
using Timer = System.Timers.Timer;

namespace OMN3.Controls
{
    public partial class MapControl : ContentView, IMMC
    {
        private int _zoomLevel;
        private int _mapTypeId;
        private bool _locked;
        private GPGrid_WGS84 _centre;
        private Location _location;

        /// <summary>
        /// Builds the canvas; no timers are attached here.
        /// </summary>
        public MapControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised for touches while the map is locked; nothing in this class raises it yet.
        /// </summary>
        public event EventHandler LockedMapTouched;

        public float Zoom
        {
            get => _zoomLevel;
            set
            {
                // The float is truncated toward zero, so 2.9 sets zoom level 2, not 3.
                _zoomLevel = (int)(value);
            }
        }

        public bool Locked
        {
            get => _locked;
            set
            {
                _locked = value;
            }
        }

        public int MapTypeId => _mapTypeId;

        public Task SetMapTypeId(int value)
        {
            _mapTypeId = value;
            SpeedRender();
            return Task.CompletedTask;
        }

        public Task ChangeMap(int mtzi)
        {
            return SetMapTypeId(mtzi);
        }

        public Task<GPGrid_WGS84> GetCentreAsync()
        {
            return Task.FromResult(_centre);
        }

        /// <summary>
        /// Moving the map by hand stops it following the GPS, unless the caller says otherwise.
        /// </summary>
        public Task SetCentre(GPGrid_WGS84 value, bool SetGPSCentreOff = true)
        {
            _centre = value;
            if (SetGPSCentreOff)
                App.SharedApp?.GeolocationVM.UserMovedMap();
            SpeedRender();
            return Task.CompletedTask;
        }

        public Task SetCentreWP(Waypoint value, bool SetGPSCentreOff = true)
        {
            CentreWP = value;
            return SetCentre(new GPGrid_WGS84 { Latitude = value.lat, Longitude = value.lon }, SetGPSCentreOff);
        }

        /// <summary>
        /// Centres the map on the middle of the GPX's waypoints, route points and track points.
        /// </summary>
        public Task CentreOnGpx(GPX aGpx)
        {
            var points = aGpx.Waypoints.Concat(aGpx.RoutePoints).Concat(aGpx.TrackPoints).ToList();
            if (points.Count == 0)
                return Task.CompletedTask;
            return SetCentre(new GPGrid_WGS84
            {
                Latitude = (points.Min(p => p.lat) + points.Max(p => p.lat)) / 2,
                Longitude = (points.Min(p => p.lon) + points.Max(p => p.lon)) / 2
            });
        }

        /// <summary>
        /// Adds a waypoint at the position to the selected GPX, else the first one open.
        /// </summary>
        public Task AddWaypointAsync(GPGrid_WGS84 wGS84)
        {
            GPX gpx = GPXManager.GPXS?.FirstOrDefault(x => x.IsSelected) ?? GPXManager.GPXS?.FirstOrDefault();
            if (gpx == null)
                return Task.CompletedTask;
            gpx.Waypoints.Add(new Waypoint(gpx.Waypoints, wGS84));
            SpeedRender();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The position, map type and zoom the map shows.
        /// </summary>
        public Task<Location> GetLocation()
        {
            return Task.FromResult(_location ?? new Location
            {
                WGS84Pt = new wgs84Pt((_centre?.Longitude ?? 0) * 1000000, (_centre?.Latitude ?? 0) * 1000000),
                MapTypeId = _mapTypeId,
                Zoom = Zoom,
                LevelOfDetail = _zoomLevel
            });
        }

        public Task SetLocation(Location value)
        {
            _location = value;
            SpeedRender();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The map turns as the control does.
        /// </summary>
        int IMMC.Rotation()
        {
            return (int)Rotation;
        }

        /// <summary>
        /// The control whose panel is open beside the map, and the one chosen in the left panel.
        /// </summary>
        public ControlID ActiveControl { get; private set; }
        public ControlID SelectedMapControl { get; private set; }

        /// <summary>
        /// The part of the page the map shows in, in percent of the page.
        /// </summary>
        public Rectangle MapArea { get; private set; } = new Rectangle(0, 0, 100, 100);

        public void ControlChanged(ControlID aControl)
        {
            ActiveControl = aControl;
        }

        public void MapControlsSelectionChanged(ControlID aControl)
        {
            SelectedMapControl = aControl;
        }

        /// <summary>
        /// Takes the map area from the panel of the control: the main panel for Normal, the left
        /// panel for Quick and Textbox, else the right panel.
        /// </summary>
        public void SetMapPosition(ControlID aControl)
        {
            PanelBounds bounds = aControl == ControlID.Normal ? main
                : aControl == ControlID.Quick || aControl == ControlID.Textbox ? left : right;
            MapArea = new Rectangle(bounds.mapXStart, bounds.mapYStart, bounds.mapWidth, bounds.mapHeight);
        }

        public void UpdateMapsUI()
        {
            SpeedRender();
        }

        /// <summary>
        /// Whether the map page shows its compass button.
        /// </summary>
        public bool CompassButtonVisible { get; set; }

        /// <summary>
        /// Keeps the map clear of the panels above and below it.
        /// </summary>
        public void SetPaddingTop(double aTop)
        {
            Padding = new Thickness(Padding.Left, aTop, Padding.Right, Padding.Bottom);
        }

        public void SetPaddingBottom(double aBottom)
        {
            Padding = new Thickness(Padding.Left, Padding.Top, Padding.Right, aBottom);
        }

        // Re-draw map without blank
        private void TileCacheOnTileLoaded()
        {
            //  InvalidateSurface will redraw while tiles are loading. SpeedRender should be better.
#pragma warning disable 4014
            SpeedRender(false);
#pragma warning restore 4014
        }

        private void BlankBuffer()
        {
            // The buffer is square, so a grid size of 4 gives 16 slots to clear; only row 0 of
            // DisplayTileBitmaps is blanked.
            int maxTileCount = MapThreadData.mGridSize * MapThreadData.mGridSize;

            //  Blank buffer
            lock (MapHelper.mSaveLockObject)
                for (int index = 0; index < maxTileCount; index++)
                    MapHelper.DisplayTileBitmaps[0, index] = null;
        }

        //  Control centre
        public Waypoint CentreWP { get; private set; }

        public ICommand ShowAlertCommand
        {
            set
            {
            }
        }

        void TimerInvalidateSurfaceOnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        void TimerInvalidateSurfaceNoInternetOnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        void CanvasView_OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
        }

        void OnTouch(object sender, SKTouchEventArgs args)
        {
        }

        /// <summary>
        /// Asks the canvas to paint again.
        /// </summary>
        public void SpeedRender(bool forceRedraw = true)
        {
            canvasView.InvalidateSurface();
        }

        public void ZoomIn()
        {
            Zoom = _zoomLevel + 1;
            SpeedRender();
        }

        public void ZoomOut()
        {
            Zoom = _zoomLevel - 1;
            SpeedRender();
        }

        public void print()
        {
        }
    }
}
