/*
 * Builds the map image under the static CreatingImage semaphore. BuildBitmap shifts the GridGraph
 * corners by the WGS84 origin and makes sure the shared rectangle cache exists and covers the
 * area. It then settles the image size and computes the map area and its tile list before starting
 * the tile-drawing handler. The fields set here (_dimensions, _mapRect, _mapTypeId, _requiredTiles
 * and the print flags) are what that handler reads, and it draws nothing until _requiredTiles is
 * set. FixPointWDb runs twice: once for the requested corners and once for a small area at the map
 * rect's other point.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using ALVATIA.Grids.GPs;
using OMN3.Map;
using TelreTra;
using TelreTra.Interfaces;
using TelreTra.Map;
using TelreTra.OGrids;
using TelreTra.OGrids.Graph;
using SkiaSharp;

namespace OMN3.macOS.Map
{
    public partial class MapImage
    {
        public async Task BuildBitmap(int mapTypeId, bool drawUserData, bool printGridLines,
            bool printGridNumbers, double[] dimensions, OPointRect? pointRect)
        {
            // Waiting happens before the try, so the Release in finally only runs once the
            // semaphore is held.
            await CreatingImage.WaitAsync();
            // A null rectangle means the size is derived from the WGS84 span rather than given.
            var sizeZeroed = pointRect == null;
            try
            {
                // Set early and replaced after the size is settled.
                _dimensions = dimensions;
                _drawUserData = drawUserData;
                _printGridLines = printGridLines;
                _printGridNumbers = printGridNumbers;


                var wgsTL = GridGraph.topLeft;
                var wgsBR = GridGraph.bottomRight;

                var shiftedTopLeft = new Location(wgsTL.Latitude - GridGraph.wgs84OriginLatitude, wgsTL.Longitude - GridGraph.wgs84OriginLongitude);
                var shiftedBottomRight = new Location(wgsBR.Latitude - GridGraph.wgs84OriginLatitude, wgsBR.Longitude - GridGraph.wgs84OriginLongitude);

                // Shifts the corners by the WGS84 origin; the writes go to GridGraph's own
                // topLeft/bottomRight only if Location is a reference type.
                wgsTL.Latitude = shiftedTopLeft.Latitude;
                wgsTL.Longitude = shiftedTopLeft.Longitude;

                wgsBR.Latitude = shiftedBottomRight.Latitude;
                wgsBR.Longitude = shiftedBottomRight.Longitude;


                // Any shifted corner beyond wgs84Max aborts the build with an exception.
                if (Math.Abs(wgsTL.Latitude) > GridGraph.wgs84Max || Math.Abs(wgsBR.Latitude) > GridGraph.wgs84Max
                                                                   || Math.Abs(wgsTL.Longitude) > GridGraph.wgs84Max || Math.Abs(wgsBR.Longitude) > GridGraph.wgs84Max)
                    throw new ArgumentException(nameof(GridGraph.topLeft) + nameof(GridGraph.wgs84Max));

                // The cache and its callback are created only once and kept on App for later
                // builds; the load is awaited so FixPointWDb finds the cache filled.
                if (App.DbCache == null)
                {
                    App.DatabaseCachedMaps = new DatabaseCachedMaps((lat, lon) =>
                    {
                        // The callback may fire before DbCache is assigned below, so it checks for
                        // null.
                        if (App.DbCache == null)
                            return;

                        _ = App.DbCache.Locate(lat, lon);
                    });

                    App.DbCache = new RectangleCollection();
                    await App.DbCache.LoadFromDbAsync();
                }

                // Needs to be populated to DB before will be used
                FixPointWDb(wgsTL.Latitude, wgsTL.Longitude, wgsBR.Latitude, wgsBR.Longitude);

                var cacheThreadHolder = new DebugTimer();
                var bitmapThreadHolder = new DebugTimer();

                cacheThreadHolder.StartSegment($"Start - {DateTimeOffset.Now}");

                // The returned rectangle's Level supplies the detail level when pointRect carries
                // none.
                var rectGps = App.DbCache.LocateGps(
                    wgsTL.Latitude,
                    wgsTL.Longitude,
                    wgsBR.Latitude,
                    wgsBR.Longitude,
                    mapTypeId
                );

                cacheThreadHolder.StopSegment();

                // No cached rectangle means nothing is drawn and the previous bitmap stays.
                if (rectGps == null)
                {
                    Debug.WriteLine("[Gps Isn't ready or you aren't into the area] \n Call invalidate after upload the gps and/or move"
                                    + " \n We won't draw an empty image because it is old, we recreate the whole image next time");
                    return;
                }

                var mapType = _mapTypeService.GetMapType(mapTypeId);
                // The shifted corners are scaled by a million, in the same lon, lat, lon, lat
                // order used for the waypoint boxes.
                var tmpRectWgs = new wgs84Rect(
                    wgsTL.Longitude * 1000000,
                    wgsBR.Latitude * 1000000,
                    wgsBR.Longitude * 1000000,
                    wgsTL.Latitude * 1000000
                );

                var tmpScreen = MercatorProjection.FromTileToXY(MercatorProjection.FromWGS84ToTile(tmpRectWgs, mapType));

                if (dimensions != null && sizeZeroed)
                {
                    // The derived rectangle runs from (0, projected height) to (projected width,
                    // 0); for example, a 900 by 600 projected span gives OPoint(0, 600) and
                    // OPoint(900, 0).
                    pointRect = new OPointRect(new OPoint(0, (long)(tmpScreen.Point3.Y - tmpScreen.Point1.Y)), new OPoint((long)(tmpScreen.Point2.X - tmpScreen.Point1.X), 0));
                    // Widens dimensions[0] by the width difference, rounded.
                    if (Math.Abs(pointRect.Value.Width - dimensions[0]) < tmpScreen.Point2.X - tmpScreen.Point1.X)
                    {
                        dimensions[0] = Math.Round(dimensions[0] + Math.Abs(pointRect.Value.Width - dimensions[0]));
                    }
                }
                else
                {
                    // With neither a size nor a rectangle given, a 1920 by 1200 rectangle is used,
                    // and the width then comes out as 1920.
                    pointRect = pointRect ?? new OPointRect(new OPoint(0, 1200), new OPoint(1920, 0));
                    if (dimensions == null)
                        dimensions = new[]
                            {Math.Round(Math.Abs(pointRect.Value.Point1.X - pointRect.Value.Point2.X) * 1d), Math.Round(Math.Abs(pointRect.Value.Point1.Y - pointRect.Value.Point4.Y) * 1d)};
                    else
                        //we need to guarantee the calc
                        dimensions = new[] { dimensions[0] + (256 - dimensions[0] % 256) % 256, dimensions[1] + (256 - dimensions[1] % 256) % 256 };
                }
                _dimensions = dimensions;

                bitmapThreadHolder.StartSegment($"Building Image - {DateTimeOffset.Now}");
                // Uses the rectangle's own level if it is positive, otherwise the cached
                // rectangle's Level.
                _mapRect = await GridGraph.GetScreenCoordinatesAsync(pointRect, wgsTL, wgsBR, mapTypeId, pointRect.Value.LevelOfDetail > 0 ? pointRect.Value.LevelOfDetail : rectGps.Level,
                    drawUserData,
                    dimensions);


                _mapTypeId = mapTypeId;
                _requiredTiles = await GridGraph.CreateRequiredTilesAsync(_mapRect);
                // Recorded before padding, because the drawing callback reports this count.
                _requiredTilesInitialCount = _requiredTiles.Count;

                // Small requests are padded with diagonal tile keys; the bound shrinks as the list
                // grows, so fewer than 30 end up in it.
                if (_requiredTilesInitialCount < 24)
                {
                    // For example, 20 tiles grow to 25, because the loop stops once i reaches the
                    // shrinking bound.
                    for (var i = 0; i < 30 - _requiredTiles.Count; i++)
                        _requiredTiles.Add(GridGraph.AuraKeyToString((int)_mapRect.TopLeftTile.X + i, (int)_mapRect.TopLeftTile.Y + i));
                }



                // Preloads a cache rectangle reaching 0.002 degrees south and east of the map
                // rect's other point.
                FixPointWDb(_mapRect.OtherPoint.Latitude, _mapRect.OtherPoint.Longitude,
                    _mapRect.OtherPoint.Latitude - 0.002, _mapRect.OtherPoint.Longitude + 0.002);

                _maxLevelOfDetail = _tileCacheService.GetLod(mapTypeId);

                using (var timer = new DebugTimer())
                {
                    // Not awaited; the semaphore is released and timing stops before drawing
                    // finishes.
                    DrawTilesTimer(null, null);
                }

                bitmapThreadHolder.StopSegment();


                Debug.WriteLine($"[DbCache] {cacheThreadHolder.ToString()}");
                Debug.WriteLine($"[BuildBitmap] " +
                                $"{bitmapThreadHolder.ToString()}");

                Debug.WriteLine($"[END BUILD BITMAP] Id requested {mapTypeId}  ");
            }
            finally
            {
                CreatingImage.Release();
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Creates or resizes a cached rectangle for the area and downloads its info; nothing
        /// happens if none is returned.
        /// </summary>
        void FixPointWDb(double topLeftLat, double topLeftLon, double bottomRightLat, double bottomRightLon)
        {
            // Dereferences App.DbCache, so this must run after the cache setup above; the shared
            // DatabaseCachedMaps callback is handed on with the corners.
            var rectGpsPreload = App.DbCache.MakeOrResizeWithLocationAndWgs84(
                topLeftLat,
                topLeftLon,
                bottomRightLat,
                bottomRightLon,
                App.DatabaseCachedMaps
            );
            if (rectGpsPreload == null)
                return;

            // The handler is disposed as soon as DownloadRectangleInfo returns.
            using (var downloadHandler = DownloadHandler.Create())
            {
                downloadHandler.DownloadRectangleInfo(rectGpsPreload);
            }
        }
    }
}
