/*
 * Renders a map page as a bitmap. Each TileLoaded event from the tile cache restarts a one-second
 * timer. When the timer fires, it composes cached tiles, routes, the active arc and waypoints on a
 * surface, then copies that image onto a second surface with the grid and logo overlay. The result
 * replaces Bitmap, and the callback gets the page and the initial tile count. A static semaphore
 * lets only one draw run at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using ALVATIA.Grids.GPs;
using OMN3.Map;
using TelreTra.Interfaces;
using TelreTra.Map;
using TelreTra.OGrids;
using SkiaSharp;
using Timer = System.Threading.Timer;

namespace OMN3.macOS.Map
{
    public partial class MapImage : IDisposable
    {
        /// <summary>
        /// Static, so draws of all MapImage instances are serialised, not only those of this one.
        /// </summary>
        private static readonly SemaphoreSlim Invalidate = new SemaphoreSlim(1, 1);
        private readonly IMapTypeService _mapTypeService;
        private readonly int _page;
        private readonly SKPaint _skPaint;
        private readonly SKRect _src;
        private readonly ITileCacheService _tileCacheService;
        private SKBitmap _bitmap;
        private Action<int, int> _callback;
        private double[] _dimensions;
        private bool _drawUserData;
        private MapRect _mapRect;
        private int _mapTypeId;
        private int _maxLevelOfDetail;
        private bool _printGridLines;
        private bool _printGridNumbers;
        private List<string> _requiredTiles;
        private int _requiredTilesInitialCount;
        private static readonly SemaphoreSlim CreatingImage = new SemaphoreSlim(1, 1);
        private System.Timers.Timer _DrawTilesTimer;

        public MapImage(Action<int, int> callback, int page)
        {
            _callback = callback;
            _page = page;
            _src = new SKRect(0, 0, 256, 256);
            _skPaint = new SKPaint {FilterQuality = SKFilterQuality.High};
            _mapTypeService = App.Resolve<IMapTypeService>();
            _tileCacheService = App.Resolve<ITileCacheService>();
            _tileCacheService.TileLoaded += TileCacheOnTileLoaded;
            
            // Starts disabled. Because AutoReset is true, once enabled it fires every second while
            // Enabled stays true.
            _DrawTilesTimer = new System.Timers.Timer(1000);
            _DrawTilesTimer.Elapsed += DrawTilesTimer;
            _DrawTilesTimer.AutoReset = true;
            _DrawTilesTimer.Enabled = false;
        }

        /// <summary>
        /// The image drawn last.
        /// </summary>
        public SKBitmap Bitmap => _bitmap;

        public void Dispose()
        {
            Dispose(true);
        }

        private void ReleaseUnmanagedResources()
        {
        }

        /// <summary>
        /// The event handler is removed only when disposing, and the timer is disposed in both
        /// cases. Failures are logged rather than thrown.
        /// </summary>
        private void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                    // Remove Event Handler
                    if (_tileCacheService != null)
                        _tileCacheService.TileLoaded -= TileCacheOnTileLoaded;
                _DrawTilesTimer.Dispose();
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Impossible to Dispose MapImage {ex}");
            }

            ReleaseUnmanagedResources();
        }

    /// <summary>
    /// Runs on a timer thread as async void, holding the semaphore for the whole draw, including
    /// the callback.
    /// </summary>
    async void  DrawTilesTimer(Object sender, ElapsedEventArgs e)
        {
            await  Invalidate.WaitAsync();
            try
            {
                // Nothing is drawn before BuildBitmap has set the size, the area and, last, the tiles.
                if (_requiredTiles == null)
                    return;

                using (var surface = SKSurface.Create(new SKImageInfo((int)_dimensions[0], (int)_dimensions[1], SKImageInfo.PlatformColorType, SKAlphaType.Premul)))
                {
                    var layer = _mapRect.LevelOfDetail;
                    // The highest tile index at this level, e.g. 7 at level 3. Rows above the area
                    // or past this index are skipped.
                    var maxTile = Math.Pow(2, layer) - 1;

                    var srcW = _src.Width;
                    var srcH = _src.Height;

                    var desX = _mapRect.Featured_Left;
                    var desY = _mapRect.Featured_Top;
                    var desW = _mapRect.Featured_Width;
                    var desH = _mapRect.Featured_Height;

                    var diffW = (float)(desX / srcW);
                    var diffH = (float)(desY / srcH);
                    // Draw things throw the canvas
                    using (var canvas = surface.Canvas)
                    {
                        canvas.Clear();
                        // Draw Tile Satellite
                        await foreach (var cacheTile in _tileCacheService.GetTilesAsync(_mapTypeId, _requiredTiles, _mapRect.LevelOfDetail, false))
                        {
                            if (cacheTile.Iy < _mapRect.Real_TopLeft.Y || cacheTile.Iy > maxTile)
                                continue;
                            if (cacheTile.Image == null)
                                continue;

                            var tile = cacheTile.Ix;

                            // Columns past the last index wrap around, so index 9 at level 3
                            // becomes 9 − 7 − 1 = 1.
                            if (cacheTile.Ix > maxTile)
                                tile = cacheTile.Ix - (int)maxTile - 1;

                            // Each tile takes the size of a tile on the image, from the area's top
                            // left corner.
                            var tDest = SKRect.Create((float)(((tile - _mapRect.Real_TopLeft.X) * srcW - desX) * _mapRect.Tile_Rec.width / srcW),
                                (float)(((cacheTile.Iy - _mapRect.Real_TopLeft.Y) * srcH - desY) * _mapRect.Tile_Rec.height / srcH),
                                (float)_mapRect.Tile_Rec.width, (float)_mapRect.Tile_Rec.height);
                            // With TopLeft.X 4, desX 64, column 5 and Tile_Rec width 512, the
                            // tile's left edge is ((1×256) − 64) × 512 / 256 = 384.
                            canvas.DrawBitmap(cacheTile.Image, _src, tDest, _skPaint);
                        }

                        // Draw Routes
                        using var routePaint = new SKPaint
                        {
                            Color = SKColors.Blue,
                            StrokeWidth = 3
                        };

                        foreach (var element in App.LongRoutes)
                        {
                            var polyPoints = element.Points;
                            for (var i = 1; i < polyPoints.Count; i++)
                            {
                                var point1 = await GridGraph.LonLatToScreenAuraAsync(polyPoints[ i - 1].X, polyPoints[i - 1].Y, _mapRect);

                                var point2 = await GridGraph.LonLatToScreenAuraAsync(polyPoints[i].X, polyPoints[i].Y, _mapRect);

                                // Each segment is shifted 2 pixels up and left.
                                canvas.DrawLine(point1.X - 2, point1.Y - 2, point2.X - 2, point2.Y - 2, routePaint);
                            }
                        }

                        // The active arc is drawn after the routes, wider and in red, so it covers
                        // them where they overlap.
                        routePaint.StrokeWidth = 5;
                        routePaint.Color = SKColors.Red;

                        foreach (var element in App.ActiveArc)
                        {
                            var polyPoints = element.Points;
                            for (var i = 1; i < polyPoints.Count; i++)
                            {
                                var point1 = await GridGraph.LonLatToScreenAuraAsync(polyPoints[ i - 1].X, polyPoints[i - 1].Y, _mapRect);

                                var point2 = await GridGraph.LonLatToScreenAuraAsync(polyPoints[i].X, polyPoints[i].Y, _mapRect);

                                canvas.DrawLine(point1.X - 2, point1.Y - 2, point2.X - 2, point2.Y - 2, routePaint);
                            }
                        }

                        // Each waypoint gets a box 0.002 degrees to each side, scaled by
                        // 1,000,000. The flag is set only after this check, so a pass that finds
                        // it false draws no waypoints, and the next pass draws them.
                        if (_drawUserData)
                            foreach (var waypoint in App.ShownGpx.SelectMany(g => g.Waypoints))
                                await DrawObjectOnMap.DrawWgs84(new wgs84Rect((waypoint.lon - 0.002) * 1000000, (waypoint.lat - 0.002) * 1000000,
                                    (waypoint.lon + 0.002) * 1000000, (waypoint.lat + 0.002) * 1000000), _mapRect, canvas);

                        _drawUserData = true;

                        canvas.Flush();
                        //Make a bitmap from the canvas.
                        using var image = surface.Snapshot();
                        _bitmap = SKBitmap.FromImage(image);
                        srcW = _src.Width;
                        srcH = _src.Height;

                        desX = _mapRect.Featured_Left;
                        desY = _mapRect.Featured_Top;
                        desW = _mapRect.Featured_Width;
                        desH = _mapRect.Featured_Height;

                        // The composed image is copied one to one onto a second surface of the
                        // same size and given the overlay there. The intermediate bitmap is then
                        // disposed and replaced.
                        using (var image2 = _bitmap.Copy(SKColorType.Rgba8888))
                        {
                            using var surface2 = SKSurface.Create(new SKImageInfo((int)_dimensions[0], (int)_dimensions[1], SKImageInfo.PlatformColorType, SKAlphaType.Premul));
                            var canvas2 = surface2.Canvas;

                            // The tiles were drawn at the image's size, so they are copied one to one.
                            SKRect tDest2;
                            tDest2 = new SKRect(0, 0, (float)_dimensions[0], (float)_dimensions[1]);

                            // Draw Only Tiles without user Data
                            surface2.Canvas.DrawBitmap(image2, new SKRect(0, 0, (float)_dimensions[0], (float)_dimensions[1]),
                                tDest2, _skPaint);

                            await DrawGridTextLogoOnMap.DrawPointsAndGridTextAndLogo(
                                _mapRect,
                                _dimensions,
                                _printGridNumbers,
                                _printGridLines,
                                canvas2
                            );
                            //Make a bitmap from the canvas.
                            using var image3 = surface2.Snapshot();
                            _bitmap.Dispose();
                            _bitmap = SKBitmap.FromImage(image3);
                        }
                    }
                }

                // The callback is reached only after a complete draw.
                _callback(_page, _requiredTilesInitialCount);
            }
            finally
            {
                Invalidate.Release();
            }
            await Task.CompletedTask;
        }

    void TileCacheOnTileLoaded()
        {
            // Setting Interval resets the countdown, so a burst of loaded tiles leads to one draw
            // a second after the last of them.
            _DrawTilesTimer.Interval = 1000;
            _DrawTilesTimer.Enabled = true;
        }
    }
}
