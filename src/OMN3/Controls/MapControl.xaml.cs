using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ALVATIA.Grids.GPs;
using ALVATIA.Map;
using OMN2Core.RTB;
using OMN3.Map;
using OMN3.macOS.Map;
using OMN3.Services.HostedServices.Mapping;
using omn3Functions.Shared.Map;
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
        private ITileCacheService _tileCache;

        /// <summary>
        /// The area the map shows: its map type, level of detail, centre and size.
        /// </summary>
        private readonly MapRect _mapRect = new MapRect();

        /// <summary>
        /// The tile of the front buffer's first slot, and the map type and level of its tiles.
        /// </summary>
        private int _bufferTileX, _bufferTileY, _bufferLevel, _bufferMapTypeId;

        /// <summary>
        /// The tiles being read for the buffer, so that they are asked for once.
        /// </summary>
        private (int X, int Y, int Level, int MapTypeId) _loading;

        private int _tilesDownloaded;

        /// <summary>
        /// Builds the canvas; no timers are attached here.
        /// </summary>
        public MapControl()
        {
            InitializeComponent();
        }

        private ITileCacheService TileCache
        {
            get
            {
                if (_tileCache == null)
                {
                    _tileCache = App.Resolve<ITileCacheService>();
                    _tileCache.TileLoaded += TileCacheOnTileLoaded;
                    _tileCache.tileDownloaded += TileCacheOnTileDownloaded;
                }
                return _tileCache;
            }
        }

        /// <summary>
        /// The area the map shows.
        /// </summary>
        public MapRect MapRect => _mapRect;

        /// <summary>
        /// Raised for touches while the map is locked.
        /// </summary>
        public event EventHandler LockedMapTouched;

        /// <summary>
        /// The level of detail, kept within the map type's levels.
        /// </summary>
        public float Zoom
        {
            get => _zoomLevel;
            set
            {
                // The float is truncated toward zero, so 2.9 sets zoom level 2, not 3.
                _zoomLevel = (int)(value);
                var mapType = _mapTypeId == 0 ? null : App.Resolve<IMapTypeService>().GetMapType(_mapTypeId);
                if (mapType != null)
                    _zoomLevel = Math.Max(mapType.MinLevelOfDetail, Math.Min(mapType.MaxLevelOfDetail, _zoomLevel));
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

        /// <summary>
        /// Shows the map type, at the same place and level where it has them, else at its own.
        /// </summary>
        public Task SetMapTypeId(int value)
        {
            _mapTypeId = value;
            var mapType = App.Resolve<IMapTypeService>().GetMapType(value);
            if (mapType != null)
            {
                var coverage = mapType.AlertContourCoverage;
                if (_centre == null || (coverage.Polygons.Count > 0 && !coverage.IntersectsTile(CentreQuad(mapType.MaxLevelOfDetail))))
                    _centre = new GPGrid_WGS84 { Latitude = coverage.Centre.lat, Longitude = coverage.Centre.lon };
                Zoom = _zoomLevel == 0 ? mapType.MinLevelOfDetail : _zoomLevel;
            }
            SpeedRender();
            return Task.CompletedTask;
        }

        private string CentreQuad(int aLevel)
        {
            var pixel = GoogleMaps.LatLonToPixel(_centre.Latitude ?? 0, _centre.Longitude ?? 0, aLevel);
            return GoogleMaps.TileXYToQuadKey((int)(pixel.X / 256), (int)(pixel.Y / 256), aLevel);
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
            gpx.Waypoints.Add(new Waypoint(gpx.Waypoints, wGS84) { Id = new ID(GPXManagerUniqueID.NextId), ParentId = gpx.Id });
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

        /// <summary>
        /// A tile fetched from the map server is read into the buffer with those fetched with it,
        /// half a second after the first.
        /// </summary>
        private void TileCacheOnTileDownloaded(string quad)
        {
            if (Interlocked.Exchange(ref _tilesDownloaded, 1) == 0)
                Device.StartTimer(TimeSpan.FromSeconds(0.5), () => { _tilesDownloaded = 0; SpeedRender(); return false; });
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

        /// <summary>
        /// Draws the buffered tiles where they fall in the area the map shows, then the GPX data
        /// shown on the map on top; asks for the tiles of the area when the buffer holds others.
        /// </summary>
        void CanvasView_OnPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            var canvas = args.Surface.Canvas;
            canvas.Clear(SKColors.White);
            if (_mapTypeId == 0 && !ChooseMapType())
                return;

            _mapRect.DisplayArea = new SKSize(args.Info.Width, args.Info.Height);
            UpdateRect();
            var (tileX, tileY) = FirstTile();
            if ((tileX, tileY, _zoomLevel, _mapTypeId) != (_bufferTileX, _bufferTileY, _bufferLevel, _bufferMapTypeId)
                && (tileX, tileY, _zoomLevel, _mapTypeId) != _loading)
                _ = LoadTilesAsync();

            lock (MapHelper.mSaveLockObject)
            {
                for (int index = 0; index < MapThreadData.mGridSize * MapThreadData.mGridSize; index++)
                {
                    var bitmap = MapHelper.DisplayTileBitmaps[0, index];
                    if (bitmap == null || _bufferLevel != _zoomLevel)
                        continue;
                    float left = (float)(((_bufferTileX + index % MapThreadData.mGridSize) * 256 - _mapRect.Map.TL.X) * _mapRect.ZoomPixelsPerPoint) + _mapRect.Moving.X;
                    float top = (float)(((_bufferTileY + index / MapThreadData.mGridSize) * 256 - _mapRect.Map.TL.Y) * _mapRect.ZoomPixelsPerPoint) + _mapRect.Moving.Y;
                    float size = (float)(256 * _mapRect.ZoomPixelsPerPoint);
                    canvas.DrawBitmap(bitmap, new SKRect(left, top, left + size, top + size));
                }
            }

            DrawUserData.DrawCoverage(canvas, _mapRect).GetAwaiter().GetResult();
            DrawUserData.DrawGPXData(canvas, _mapRect).GetAwaiter().GetResult();
            DrawUserData.DrawPointHighlight(canvas, _mapRect).GetAwaiter().GetResult();
            DrawUserData.DrawGPSPosition(canvas, _mapRect).GetAwaiter().GetResult();
            DrawUserData.DrawPrintBoxes(canvas, _mapRect);

            var centre = _centre ?? new GPGrid_WGS84();
            App.SharedApp?.MainVM.ShowPosition(centre.Latitude ?? 0, centre.Longitude ?? 0,
                App.Resolve<IMapTypeService>().GetMapType(_mapTypeId)?.MapDatum ?? GPDatum.nWGS84, _zoomLevel);
        }

        /// <summary>
        /// The map type shown when none is chosen: the first installed, else the first known.
        /// </summary>
        private bool ChooseMapType()
        {
            var mapTypeId = MapPlugin.InstalledMapTypeIds.FirstOrDefault();
            if (mapTypeId == 0)
                mapTypeId = App.Resolve<IMapTypeService>().MapTypeIds.Task.Result.FirstOrDefault();
            if (mapTypeId == 0)
                return false;
            SetMapTypeId(mapTypeId);
            return true;
        }

        /// <summary>
        /// The area the display shows at the level of detail, with the centre in the middle of the
        /// part the panels leave (MapArea).
        /// </summary>
        private void UpdateRect()
        {
            var centre = _centre ?? new GPGrid_WGS84();
            var pixel = GoogleMaps.LatLonToPixel(centre.Latitude ?? 0, centre.Longitude ?? 0, _zoomLevel);
            var size = _mapRect.DisplayArea;
            double offsetX = (size.Width / 2 - (MapArea.X + MapArea.Width / 2) / 100 * size.Width) / _mapRect.ZoomPixelsPerPoint;
            double offsetY = (size.Height / 2 - (MapArea.Y + MapArea.Height / 2) / 100 * size.Height) / _mapRect.ZoomPixelsPerPoint;
            _mapRect.Show(_mapTypeId, _zoomLevel, (pixel.X + offsetX, pixel.Y + offsetY));
        }

        /// <summary>
        /// The tile of the buffer's first slot: the area's top left tile.
        /// </summary>
        private (int X, int Y) FirstTile()
        {
            return ((int)Math.Floor(_mapRect.Map.TL.X / 256), (int)Math.Floor(_mapRect.Map.TL.Y / 256));
        }

        /// <summary>
        /// Fills the back buffer with the tiles of the area from the tile cache, makes it the front
        /// buffer and paints again.
        /// </summary>
        private async Task LoadTilesAsync()
        {
            int grid = MapThreadData.mGridSize, level = _zoomLevel, mapTypeId = _mapTypeId;
            var (firstX, firstY) = FirstTile();
            _loading = (firstX, firstY, level, mapTypeId);
            var slots = new Dictionary<string, int>();
            int tiles = 1 << level;
            for (int index = 0; index < grid * grid; index++)
            {
                int x = firstX + index % grid, y = firstY + index / grid;
                if (y >= 0 && y < tiles)
                    slots[GoogleMaps.TileXYToQuadKey(((x % tiles) + tiles) % tiles, y, level)] = index;
            }

            var back = new SKBitmap[grid * grid];
            await foreach (var tile in TileCache.GetTilesAsync(mapTypeId, slots.Keys.ToList(), level, false))
                if (tile.Image != null && slots.TryGetValue(tile.Quad, out var index))
                    back[index] = tile.Image;

            lock (MapHelper.mSaveLockObject)
            {
                for (int index = 0; index < grid * grid; index++)
                {
                    MapHelper.DisplayTileBitmaps[1, index] = MapHelper.DisplayTileBitmaps[0, index];
                    MapHelper.DisplayTileBitmaps[0, index] = back[index];
                }
                (_bufferTileX, _bufferTileY, _bufferLevel, _bufferMapTypeId) = (firstX, firstY, level, mapTypeId);
                if (_loading == (firstX, firstY, level, mapTypeId))
                    _loading = default;
            }
            Device.BeginInvokeOnMainThread(() => canvasView.InvalidateSurface());
        }

        private SKPoint _touchStart;

        /// <summary>
        /// Dragging moves the map; touching it while it is locked tells those who listen.
        /// </summary>
        void OnTouch(object sender, SKTouchEventArgs args)
        {
            if (_locked)
            {
                LockedMapTouched?.Invoke(this, EventArgs.Empty);
                return;
            }
            switch (args.ActionType)
            {
                case SKTouchAction.Pressed:
                    _touchStart = args.Location;
                    break;
                case SKTouchAction.Moved:
                    _mapRect.Moving = args.Location - _touchStart;
                    canvasView.InvalidateSurface();
                    break;
                case SKTouchAction.Released:
                    var moved = args.Location - _touchStart;
                    _mapRect.Moving = SKPoint.Empty;
                    var centre = GoogleMaps.LatLonToPixel(_centre?.Latitude ?? 0, _centre?.Longitude ?? 0, _zoomLevel);
                    var position = GoogleMaps.PixelToLatLon(centre.X - moved.X / _mapRect.ZoomPixelsPerPoint, centre.Y - moved.Y / _mapRect.ZoomPixelsPerPoint, _zoomLevel);
                    SetCentre(new GPGrid_WGS84 { Latitude = position.Latitude, Longitude = position.Longitude });
                    break;
            }
        }

        /// <summary>
        /// Paints the map again; forceRedraw first drops the tiles it holds, so they are read afresh.
        /// </summary>
        public void SpeedRender(bool forceRedraw = true)
        {
            if (forceRedraw)
            {
                BlankBuffer();
                _bufferMapTypeId = 0;
                _loading = default;
            }
            canvasView.InvalidateSurface();
        }

        public void ZoomIn()
        {
            Zoom = _zoomLevel + 1;
            SpeedRender(false);
        }

        public void ZoomOut()
        {
            Zoom = _zoomLevel - 1;
            SpeedRender(false);
        }

        public void print()
        {
        }
    }
}
