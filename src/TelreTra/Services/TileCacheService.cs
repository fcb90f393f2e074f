/*
 * Keeps decoded map tiles in memory by quadkey, loads them from local storage and fetches missing
 * ones over HTTP. A caller asks through GetTilesAsync, which yields memory hits and passes the
 * rest to SubmitQuads. SubmitQuads posts a "getTile" message to the map type service and runs
 * CheckCacheAsync, which reads each quad's stored bytes, decodes them, may redraw them with
 * FixYAxisAsync, and caches the result. Quads whose stored file is empty are queued by URL in
 * static collections shared by all instances. SendToDownload drains that queue one URL at a time,
 * saving each download and raising the listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net.Http;
using System.Collections.Concurrent;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;
using omn3Functions.Shared.Suppot.Interfaces;
using omn3Functions.Shared.Map;
using Realms;
using System.Runtime.CompilerServices;
using Polly;
using TelreTra.Interfaces;
using SkiaSharp;

namespace TelreTra.Services
{
    public class TileCacheService : ITileCacheService
    {
        private readonly IAppSettings _appSettings;
        private readonly ITileIOService _tileIOService;
        /// <summary>
        /// In-memory tiles keyed by quadkey alone, without the map type; readers compare mapTypeId
        /// before using an entry.
        /// </summary>
        private readonly ConcurrentDictionary<string, CacheTile> _tiles;
        /// <summary>
        /// URLs waiting for download, shared by all instances; being a stack, the newest URL is
        /// fetched first.
        /// </summary>
        private static readonly ConcurrentStack<string> _toDownload;
        private static int _mapTypeId;
        private static int _maxLvlOfDetail;
        private static ALVATIA.Grids.GPs.GPDatum _mapDatum;
        private static bool _reverseYAxis;

        private TileLoaded _tileLoaded = null;
        private TileDownloaded _tileDownloaded = null;


        private static float _metresY;

        private static int _myMapTypeCoverage;
        private static int _mapTypeCoverage;
        /// <summary>
        /// Static, so each constructor call replaces the service used by every instance.
        /// </summary>
        private static IMapTypeService _mapTypeService;

        /// <summary>
        /// The tiles whose download is waiting, by URL.
        /// </summary>
        private static readonly ConcurrentDictionary<string, CacheTile> _downloads = new ConcurrentDictionary<string, CacheTile>();
        private static readonly HttpClient _httpClient = new HttpClient();
        /// <summary>
        /// 1 while a SendToDownload loop runs, 0 otherwise; only switched through
        /// Interlocked.Exchange.
        /// </summary>
        private static int _downloading;
        /// <summary>
        /// Admits one SubmitQuads enumeration at a time for this instance.
        /// </summary>
        private readonly SemaphoreSlim _submit = new SemaphoreSlim(1, 1);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TileCacheService(IAppSettings appSettings,
            ITileIOService tileIOService, IMapTypeService mapTypeService)
        {
            _mapTypeService = mapTypeService;
            _appSettings = appSettings;
            _tileIOService = tileIOService;
            _tiles = new ConcurrentDictionary<string, CacheTile>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void CheckCache(List<string> quads)
        {
            await foreach (var cacheTile in CheckCacheAsync(quads))
            {
            }
        }

        /// <summary>
        /// Acts only on pending messages queued as "getTile", marking each Underway and then Served
        /// once its tiles are handled. Every quad in quads is processed once per cache-tile
        /// message, so with two such messages a quad can be yielded twice.
        /// </summary>
        public async IAsyncEnumerable<CacheTile> CheckCacheAsync(List<string> quads)
        {
            var messages = _mapTypeService.ProjectMessages();

            foreach(var message in messages)
            {
                if ( message.queName == "getTile")
                {
                    message.msgStatus = MsgStatus.Underway;

                    var mapTypeId = message.mapTypeId;



                    var mapTypeCoverage = await _mapTypeService.Coverage(mapTypeId);
                    var maxLvlOfDetail = await _mapTypeService.MaxZoomAsync(mapTypeId);
                    var mapDatum = await _mapTypeService.GPDatumAsync(mapTypeId);
                    var reverseYAxis = await _mapTypeService.ReverseYAxisAsync(mapTypeId);
                    var metresY = await _mapTypeService.MetresYAsync(mapTypeId);
                    // The template is split at its "{quadkey}" placeholder. For example,
                    // "a{quadkey}b" gives "a" and "b", and quad "0213" later makes the URL
                    // "a0213b". Without the placeholder postUrl is empty; with no template preUrl
                    // is null and nothing is queued.
                    var tileUrl = (await _mapTypeService.Tiles1Async(mapTypeId))?.Split("{quadkey}");


                    var CacheTileMessages = await _mapTypeService
                        .CacheTileMessagesAsync(message);

                    foreach (var msg in CacheTileMessages)
                    {
                        _myMapTypeCoverage = _mapTypeService.Coverage(msg.Quadkey, mapTypeId);


                        foreach (var quadKey in quads)
                        {

                            var tile = new CacheTile
                            {
                                CacheState = msg.msgStatus,
                                mapTypeId = mapTypeId,
                                Quad = quadKey,
                                Image = null,
                                Status = MapTileStatus.Missing,
                                datumShiftOffSetYAxis = 0,
                                preUrl = tileUrl?[0],
                                postUrl = tileUrl?.Length > 1 ? tileUrl[1] : ""
                            };

                            _myMapTypeCoverage = _mapTypeService.Coverage(tile.Quad, tile.mapTypeId);

                            // Zero coverage means the map type has no tile at this quad. The tile
                            // is yielded with status Null and is neither loaded nor cached.
                            if (_myMapTypeCoverage == 0)
                            {
                                tile.Status = MapTileStatus.Null;
                                yield return tile;
                                continue;
                            }


                            // Cached is set when a quad matches the cache-tile message's quadkey;
                            // the Served status set after the loops replaces it.
                            if (msg.Quadkey == quadKey)
                                message.msgStatus = MsgStatus.Cached;


                            _mapTypeCoverage = _mapTypeService.Coverage(tile.Quad, tile.mapTypeId);

                            if (_mapTypeCoverage == 0 )
                            {
                                tile.Status = MapTileStatus.Null;
                                yield return tile;
                                continue;
                            }

                            var dataBytes = await _tileIOService.LoadFileAsync(tile.Quad, tile.mapTypeId);


                            // An empty file counts as Missing. The tile is yielded but not cached;
                            // when the map type has a tile URL, it is sent to download.
                            if (dataBytes.Length == 0)
                            {
                                tile.Image = null;
                                tile.Status = MapTileStatus.Missing;
                                if (tile.preUrl != null)
                                {
                                    tile.URL = tile.preUrl + tile.Quad + tile.postUrl;
                                    // TryAdd keys on the URL, so a tile already waiting is not
                                    // pushed twice. SendToDownload is still called so that a
                                    // stopped loop restarts.
                                    if (_downloads.TryAdd(tile.URL, tile))
                                        _toDownload.Push(tile.URL);
                                    SendToDownload();
                                }
                                yield return tile;
                                continue;
                            }
                            else
                            {
                                // A failed decode leaves Image null; that tile is yielded as
                                // Missing and not queued for download.
                                tile.Image = SKBitmap.Decode(dataBytes);

                                if (tile.Image == null)
                                {
                                    yield return tile;
                                    continue;
                                }

                                // Images the IO service recognises as message tiles are dropped
                                // and reported Missing, with no caching and no download.
                                if (_tileIOService.IsMessageTile(tile.Image))
                                {
                                    tile.Image = null;
                                    tile.Status = MapTileStatus.Missing;

                                    yield return tile;
                                    continue;
                                }

                                if (tile.Status == MapTileStatus.Valid)
                                    tile.Status = MapTileStatus.loaded;
                            }

                            if (tile.Status != MapTileStatus.loaded)
                            {
                                SKBitmap myJPEGBitmap;

                                // With a reversed Y axis, FixYAxisAsync redraws the image and sets
                                // datumShiftOffSetYAxis. Otherwise the decoded image is kept and
                                // the offset stays 0.
                                if (reverseYAxis)
                                {
                                    myJPEGBitmap = await FixYAxisAsync(_mapTypeService, tile, mapTypeCoverage,
                                                           maxLvlOfDetail,
                                                           mapDatum, reverseYAxis, metresY);
                                }
                                else
                                {
                                    tile.datumShiftOffSetYAxis = 0;

                                    myJPEGBitmap = tile.Image;
                                }

                                // A null result skips this quad: it is neither cached nor yielded.
                                if (myJPEGBitmap == null)
                                    continue;

                                tile.Image = myJPEGBitmap;
                                tile.Status = MapTileStatus.loaded;
                            }


                            if (tile.preUrl != null)
                                tile.URL = tile.preUrl + tile.Quad + tile.postUrl;

                            // Replaces any cached tile with the same quad, whatever its map type.
                            _tiles.AddOrUpdate(tile.Quad, tile, (key, oldValue) => tile);
                            _tileLoaded?.Invoke();


                            yield return tile;
                        }
                    }

                    message.msgStatus = MsgStatus.Served;
                }
            }
        }


        /// <summary>
        /// Yields the quads' tiles of the map type: those loaded already from the cache, the rest
        /// as SubmitQuads yields them, unless cachedOnly.
        /// </summary>
        public async IAsyncEnumerable<CacheTile> GetTilesAsync(int mapTypeId, List<string> quads, int level, bool cachedOnly)
        {
            var toLoad = new List<string>();
            foreach (var quad in quads)
            {
                // A hit needs the same map type and a non-null image; anything else is loaded
                // again.
                if (_tiles.TryGetValue(quad, out var cached) && cached.mapTypeId == mapTypeId && cached.Image != null)
                    yield return cached;
                else
                    toLoad.Add(quad);
            }

            // With cachedOnly the misses are dropped, so fewer tiles than quads may come back.
            if (cachedOnly || toLoad.Count == 0)
                yield break;

            await foreach (var tile in SubmitQuads(toLoad, mapTypeId))
                yield return tile;
        }

        /// <summary>
        /// Sends the map type service a "getTile" message for the quads and yields what
        /// CheckCacheAsync serves for it; one message is served at a time.
        /// </summary>
        public async IAsyncEnumerable<CacheTile> SubmitQuads(List<string> quads, int mapTypeId)
        {
            // The gate is released only in finally, when the enumeration ends or is disposed. A
            // caller must iterate to the end or dispose the enumerator before another SubmitQuads
            // can start.
            await _submit.WaitAsync();
            try
            {
                // The message carries only the first quad; for an empty list Quadkey is null.
                _mapTypeService.SendMessage(new ProjectMessage { queName = "getTile", mapTypeId = mapTypeId, Quadkey = quads.FirstOrDefault() });
                await foreach (var tile in CheckCacheAsync(quads))
                    yield return tile;
            }
            finally
            {
                _submit.Release();
            }
        }

        public int GetLod(int mapTypeId)
        {
            // 0 when the service has no map type with this id.
            return _mapTypeService.GetMapType(mapTypeId)?.MaxLevelOfDetail ?? 0;
        }

        /// <summary>
        /// Reads the coverage of every map type ahead of the tiles that need it.
        /// </summary>
        public async Task LoadCoverage()
        {
            // Each coverage result is discarded; only the calls are wanted here.
            foreach (var mapTypeId in await _mapTypeService.MapTypeIds)
                await _mapTypeService.Coverage(mapTypeId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InternetOn()
        {
            // Restarts the download loop so that URLs queued earlier are fetched. If a loop is
            // already running, the call returns at once.
            SendToDownload();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EmptyCache()
        {
            // Each image is disposed and unset before Clear, since the entries are out of reach
            // afterwards.
            foreach (var keyValue in _tiles)
            {
                if (keyValue.Value.Image == null)
                    continue;

                keyValue.Value.Image.Dispose();
                keyValue.Value.Image = null;
            }

            _tiles.Clear();

            // The stored tiles of every map type are deleted too; the download queue is left as it
            // is.
            _tileIOService.DeleteStoredTilesAsync();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EmptyCache(int mapTypeId)
        {
            // ConcurrentDictionary allows removal while it is enumerated, so entries are dropped
            // inside the loop.
            foreach (var keyValue in _tiles)
            {
                if (keyValue.Value.mapTypeId != mapTypeId)
                    continue;

                _tiles.TryRemove(keyValue.Key, out _);

                if (keyValue.Value.Image == null)
                    continue;

                keyValue.Value.Image.Dispose();
                keyValue.Value.Image = null;
            }

            // Deletes the stored tiles of this map type only.
            _tileIOService.DeleteStoredTilesAsync(mapTypeId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel()
        {
            // Only the URL stack is emptied; _downloads and a fetch already under way are not
            // touched.
            while (!_toDownload.IsEmpty)
            {
                _toDownload.TryPop(out _);
            }
        }

        /// <summary>
        /// Fetches the waiting tiles one by one, stores each with the stored tiles of its map type
        /// and tells the listeners; one fetch runs at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void SendToDownload()
        {
            // Exchange returns the old flag. A 1 means another loop is already draining the stack,
            // so this call leaves.
            if (Interlocked.Exchange(ref _downloading, 1) == 1)
                return;

            try
            {
                // TryPop takes the newest URL first, so the most recently requested tiles download
                // before older ones.
                while (_toDownload.TryPop(out var url))
                {
                    // A URL with no tile left in _downloads is skipped. Removing the tile here
                    // lets a later miss of the same tile queue it again, also after a failed
                    // fetch.
                    if (!_downloads.TryRemove(url, out var tile))
                        continue;

                    try
                    {
                        var bytes = await _httpClient.GetByteArrayAsync(url);
                        // The bytes go into the map type's "str" store. For example, map type 7
                        // gives "7/str", using the platform's path separator.
                        await _tileIOService.SaveDbTile(tile.Quad, bytes, 0, 0, System.IO.Path.Combine(tile.mapTypeId.ToString(), "str"));
                    }
                    catch (Exception)
                    {
                        // The tile stays missing; it is asked for again with the next draw.
                        continue;
                    }

                    // Listeners hear only of a successful save: first with the quad, then through
                    // TileLoaded with no arguments.
                    _tileDownloaded?.Invoke(tile.Quad);
                    _tileLoaded?.Invoke();
                }
            }
            finally
            {
                // The flag is reset even when the loop throws, so the next call can start a new
                // loop.
                Interlocked.Exchange(ref _downloading, 0);
            }
        }

        /// <summary>
        /// Builds a new 256-pixel-square bitmap in two passes. The first shifts the tile image
        /// vertically by the Y distance between the tile and its ancestor at maxLvlOfDetail, and
        /// sets datumShiftOffSetYAxis. The second shifts that result by the difference between the
        /// datum-shifted positions of the tile and its level-18 ancestor. Returns null when the
        /// tile has no image.
        /// </summary>
        private async Task<SKBitmap> FixYAxisAsync(
                        IMapTypeService _mapTypeService,
                        CacheTile tile,
                        OMN3.macOS.Map.Coverage mapTypeCoverage,
                        int maxLvlOfDetail,
                        ALVATIA.Grids.GPs.GPDatum mapDatum,
                        bool reverseYAxis,
                        float metresY)
        {
            SKBitmap tiled, myJPEGBitmap;

            if (tile.Image == null)
                return null;

            tiled = tile.Image;

            // Intermediate bitmap for the first pass; it is disposed before returning.
            var myJPEGBitmap256 = new SKBitmap(256, 256);

            
            var myZeroTilePoint = omn3Functions.Shared.Map.GoogleMaps.GetPixelCoordinatesFromQuadkey(tile.Quad);
            SKRect myZeroTileRectPoints = new SKRect();
            myZeroTileRectPoints.Left = (float)myZeroTilePoint.X;
            myZeroTileRectPoints.Top = (float)myZeroTilePoint.Y;
            // Right and Bottom are Left or Top plus 255, so each rectangle spans 255 units, and an
            // image drawn into one is scaled to that size.
            myZeroTileRectPoints.Right = myZeroTileRectPoints.Left + 255;
            myZeroTileRectPoints.Bottom = myZeroTileRectPoints.Top + 255;
            SKRect myZeroTileRectTile = new SKRect();
            myZeroTileRectTile.Left = 0;
            myZeroTileRectTile.Top = 0;
            myZeroTileRectTile.Right = 255;
            myZeroTileRectTile.Bottom = 255;

            
            // Remove(maxLvlOfDetail) cuts the quadkey down to its ancestor at the map's deepest
            // level; a quadkey no deeper than that level stands for itself.
            var myTilePoint = omn3Functions.Shared.Map.GoogleMaps.GetPixelCoordinatesFromQuadkey(tile.Quad.Remove(Math.Min(maxLvlOfDetail, tile.Quad.Length)));
            SKRect myTileRectPoints = new SKRect();
            myTileRectPoints.Left = (float)myTilePoint.X;
            myTileRectPoints.Top = (float)myTilePoint.Y;
            myTileRectPoints.Right = myTileRectPoints.Left + 255;
            myTileRectPoints.Bottom = myTileRectPoints.Top + 255;
            
            // Y difference between the ancestor and the tile. It moves the destination rectangle
            // down, or up when negative, and whatever falls outside the 256 rows is clipped. When
            // the quad is no deeper than maxLvlOfDetail, the ancestor is the tile itself and the
            // offset is 0.
            var myVerticalOffset = myTileRectPoints.Top - myZeroTileRectPoints.Top;
            myZeroTileRectTile.Top = myVerticalOffset;
            myZeroTileRectTile.Bottom = myZeroTileRectTile.Top + 255;
            
            using (var canvas = new SKCanvas(myJPEGBitmap256))
            {
                canvas.DrawBitmap(tiled, myZeroTileRectTile);
            }

            // For example, metresY 10, a North–South span of 5 and an offset of 0 give 10 * 256 /
            // 5 / 2 + (256 - 0) = 512. The field below then becomes 512 / 255 ≈ 2.008.
            var o =
                (metresY * (myJPEGBitmap256.Height) /
                    Math.Abs(mapTypeCoverage.North - mapTypeCoverage.South)) / 2.0 +

                ((myJPEGBitmap256.Height) - myVerticalOffset);


            tile.datumShiftOffSetYAxis = (float)o / 255;


            myJPEGBitmap = new SKBitmap(256, 256);

            
            // The datum shift is cast to int below, so fractions of a pixel are dropped.
            var myTileDatumShiftPixels = _mapTypeService.ConvertToDatum(mapDatum, tile.Quad);

            
            // Remove(18) cuts the quadkey down to its level-18 ancestor; a quadkey of 18 or fewer
            // characters stands for itself.
            var zeroQuad = tile.Quad.Remove(Math.Min(18, tile.Quad.Length));
            var myZeroTileDatumShiftPixels = _mapTypeService.ConvertToDatum(mapDatum, zeroQuad);

            
            var myTilePointsWithOffset = omn3Functions.Shared.Map.GoogleMaps.GetPixelCoordinatesFromQuadkey(tile.Quad);
            SKRect myTileRectPointsWithOffset = new SKRect();
            myTileRectPointsWithOffset.Left = (float)myTilePointsWithOffset.X + (int)myTileDatumShiftPixels.X;
            myTileRectPointsWithOffset.Top = (float)myTilePointsWithOffset.Y + (int)myTileDatumShiftPixels.Y;
            myTileRectPointsWithOffset.Right = myTileRectPointsWithOffset.Left + 255;
            myTileRectPointsWithOffset.Bottom = myTileRectPointsWithOffset.Top + 255;
            
            var myZeroTilePointsWithOffset = omn3Functions.Shared.Map.GoogleMaps.GetPixelCoordinatesFromQuadkey(zeroQuad);
            SKRect myZeroTileRectPointsWithOffset = new SKRect();
            myZeroTileRectPointsWithOffset.Left = (float)myZeroTilePointsWithOffset.X + (int)myZeroTileDatumShiftPixels.X;
            myZeroTileRectPointsWithOffset.Top = (float)myZeroTilePointsWithOffset.Y + (int)myZeroTileDatumShiftPixels.Y;
            myZeroTileRectPointsWithOffset.Right = myZeroTileRectPointsWithOffset.Left + 255;
            myZeroTileRectPointsWithOffset.Bottom = myZeroTileRectPointsWithOffset.Top + 255;


            SKRect myTileRectPointsOffset = new SKRect();
            // Only the difference between the two shifted positions is used. For a quad of 18 or
            // fewer characters, zeroQuad equals the quad, both positions match, and the image is
            // drawn at the origin.
            myTileRectPointsOffset.Left = myTileRectPointsWithOffset.Left - myZeroTileRectPointsWithOffset.Left;
            myTileRectPointsOffset.Top = myTileRectPointsWithOffset.Top - myZeroTileRectPointsWithOffset.Top;
            myTileRectPointsOffset.Right = myTileRectPointsOffset.Left + 255;
            myTileRectPointsOffset.Bottom = myTileRectPointsOffset.Top + 255;


            using (var canvas = new SKCanvas(myJPEGBitmap))
            {
                canvas.DrawBitmap(myJPEGBitmap256, myTileRectPointsOffset);
            }


            // Only the intermediate is disposed; the returned bitmap becomes the tile's Image in
            // CheckCacheAsync.
            myJPEGBitmap256.Dispose();

            return myJPEGBitmap;
        }



        /// <summary>
        /// Runs once before the class is first used and creates the shared download stack; the
        /// other static settings start at zero, None or false.
        /// </summary>
        static TileCacheService()
        {
            _toDownload = new ConcurrentStack<string>();

            _mapTypeId = 0;
            _maxLvlOfDetail = 0;
            _mapDatum = ALVATIA.Grids.GPs.GPDatum.None;
            _reverseYAxis = false;

            _myMapTypeCoverage = 0;
            _mapTypeCoverage = 0;

            _metresY = 0;

        }

        /// <summary>
        /// These accessors store subscribers in _tileLoaded, raised as each tile is loaded or downloaded.
        /// </summary>
        public event TileLoaded TileLoaded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add => _tileLoaded += value;
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove => _tileLoaded -= value;
        }

        /// <summary>
        /// Raised with the quad of each tile whose download was saved.
        /// </summary>
        public event TileDownloaded tileDownloaded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add => _tileDownloaded += value;
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove => _tileDownloaded -= value;
        }
    }
}
