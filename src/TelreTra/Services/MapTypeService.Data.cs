/*
 * Caches map types loaded through the database service, reads single properties and download URLs
 * out of them, and queues messages for the tile cache. Map-type loads, ID lists and URL reads take
 * _mutex, and each public read goes through GetMapTypeAsync, so the cache is filled at most once
 * per ID at a time. An unknown map type gives the type's default: 0, null or false. Messages sit
 * in a list guarded by its own lock, and are pruned of served ones when read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ALVATIA.Grids.GPs;
using OMN3.macOS.Map;
using OMN3.Map;
using omn3Functions.Shared.Map;
using TelreTra.DataObject;
using TelreTra.Interfaces;
using TelreTra.OGrids;

namespace TelreTra.Services
{
    /// <summary>
    /// The map types as the database service holds them, and the messages queued for the tile cache.
    /// </summary>
    public partial class MapTypeService
    {
        private readonly IDatabaseService _databaseService;
        /// <summary>
        /// Guarded by locking the list itself, since messages may be added and read from different
        /// threads.
        /// </summary>
        private readonly List<ProjectMessage> _messages = new List<ProjectMessage>();

        /// <summary>
        /// The database service is set before Init is called, so Init sees it set rather than null.
        /// </summary>
        public MapTypeService(IDatabaseService databaseService) : this()
        {
            _databaseService = databaseService;
            Init();
        }

        /// <summary>
        /// Takes no lock itself, so callers must hold _mutex. A null result is not cached, so a
        /// missing map type is looked up again on the next call.
        /// </summary>
        private async Task<OMN3MapType> _GetMapTypeAsync(int mapTypeId)
        {
            if (!_mapTypes.TryGetValue(mapTypeId, out var mapType))
            {
                mapType = await _databaseService.GetMapTypeAsync(mapTypeId).ConfigureAwait(false);
                if (mapType != null)
                    _mapTypes[mapTypeId] = mapType;
            }

            return mapType;
        }

        public async Task<OMN3MapType> GetMapTypeAsync(int mapTypeId)
        {
            // The lock makes a second concurrent call for the same ID wait and then find the first
            // call's cached result, instead of loading it again.
            using (await _mutex.LockAsync().ConfigureAwait(false))
                return await _GetMapTypeAsync(mapTypeId).ConfigureAwait(false);
        }

        private Task<List<int>> _GetMapTypeIdsAsync() => _databaseService.GetMapTypeIdsAsync();

        private async Task<List<int>> GetMapTypeIdsAsync()
        {
            using (await _mutex.LockAsync().ConfigureAwait(false))
                return await _GetMapTypeIdsAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Release is called only when CurrentCount is zero, so calling this twice leaves the count
        /// at one rather than raising it to two.
        /// </summary>
        private void _releaseLock()
        {
            if (_downloadUrls.CurrentCount == 0)
                _downloadUrls.Release();
        }

        /// <summary>
        /// The URL the database service gives for the map type's files or tiles, or null when it
        /// gives none.
        /// </summary>
        private async Task<string> GetFileUrlsSafeAsync(FileDownloadInfo info)
        {
            // Any exception from the database service is swallowed and reported as null, the same
            // as having no URLs.
            try
            {
                var urls = await _databaseService.GetDownloadUrlsAsync(info.MapType.MapTypeId).ConfigureAwait(false);
                if (urls == null)
                    return null;
                // Interpolated picks the second URL of each pair: Files with Interpolated set
                // gives Files2, and Tiles without it gives Tiles1.
                if (info.WhichFile == FileDownloadInfo.FileType.Files)
                    return info.Interpolated ? urls.Files2 : urls.Files1;
                return info.Interpolated ? urls.Tiles2 : urls.Tiles1;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The name of the tile file at a place and scale, e.g. "50000_51_-2".
        /// </summary>
        private static string FileNameSimple(float latitude, float longitude, int scale)
        {
            // Math.Floor rounds negatives down, unlike an int cast: latitude 51.4 and longitude
            // -1.5 at scale 50000 give "50000_51_-2", where a cast would give -1.
            return $"{scale}_{(int)Math.Floor(latitude)}_{(int)Math.Floor(longitude)}";
        }

        private async Task<T> ReadAsync<T>(int mapTypeId, Func<OMN3MapType, T> read)
        {
            var mapType = await GetMapTypeAsync(mapTypeId).ConfigureAwait(false);
            // A missing map type gives default(T), such as 0 for ints and null for strings,
            // without calling read.
            return mapType == null ? default : read(mapType);
        }

        public Task<int> MaxZoomAsync(int mapTypeId) => ReadAsync(mapTypeId, m => m.MaxLevelOfDetail);
        public Task<GPDatum> GPDatumAsync(int mapTypeId) => ReadAsync(mapTypeId, m => m.MapDatum);
        public Task<int> TilesYAsync(int mapTypeId) => ReadAsync(mapTypeId, m => m.SourceTilesY);

        /// <summary>
        /// The height in metres of the map type's source tiles.
        /// </summary>
        public Task<float> MetresYAsync(int mapTypeId) => ReadAsync(mapTypeId, m => m.MetresPerPixel * 256 * m.SourceTilesY);

        /// <summary>
        /// Source tiles counted in rows, SourceTilesY of them, run the other way to the map's.
        /// </summary>
        public Task<bool> ReverseYAxisAsync(int mapTypeId) => ReadAsync(mapTypeId, m => m.SourceTilesY > 0);
        public Task<float> MetresPerPixel(int mapTypeId) => ReadAsync(mapTypeId, m => m.MetresPerPixel);
        /// <summary>
        /// Each level below the maximum doubles the tile's width in metres. With 1 metre per pixel,
        /// a max level of 17 and level 15, the result is 1 × 256 × 2² = 1024 metres.
        /// </summary>
        public Task<float> MetresPerTileAsync(int mapTypeId, int levelOfDetail) =>
            ReadAsync(mapTypeId, m => m.MetresPerPixel * 256 * (float)Math.Pow(2, m.MaxLevelOfDetail - levelOfDetail));
        public Task<string> FullNameAsync(int mapTypeId) => ReadAsync(mapTypeId, m => m.FullName);
        /// <summary>
        /// Reads the database service directly, bypassing the cache and _mutex; 0 means no map type
        /// has that name.
        /// </summary>
        public async Task<int> GetMapTypeIdAsync(string fullName) => (await _databaseService.GetMapTypeAsync(fullName).ConfigureAwait(false))?.MapTypeId ?? 0;
        public Task<int> MapTypeCountryId(int mapTypeId) => ReadAsync(mapTypeId, m => m.CountryId);
        public Task<float> ScaleAsync(int mapTypeId) => ReadAsync(mapTypeId, m => m.Scale);
        public Task<int> CartographerAsync(int mapTypeId) => ReadAsync(mapTypeId, m => m.Cartographer);
        public Task<string> ShortNameAsync(int mapTypeId) => ReadAsync(mapTypeId, m => m.ShortName);
        public Task<List<wgs84Polygon>> Polygons(int mapTypeId) => GetPolygonsAsync(mapTypeId);
        public Task<Coverage> Coverage(int mapTypeId) => GetAlertContourAsync(mapTypeId);
        public Task<int> MaxProcessedAsync(int mapTypeId) => GetMaxProcessedAsync(mapTypeId);

        public async Task<string> Files1Async(int mapTypeId)
        {
            // FilesAsync is awaited first and its result is discarded, so the URL is read only
            // after that call has finished. A map type with no _mapTypeData entry gives null.
            await FilesAsync(mapTypeId).ConfigureAwait(false);
            return await ReadUrlAsync(mapTypeId, d => d.Files1).ConfigureAwait(false);
        }

        public async Task<string> Files2Async(int mapTypeId)
        {
            await FilesAsync(mapTypeId).ConfigureAwait(false);
            return await ReadUrlAsync(mapTypeId, d => d.Files2).ConfigureAwait(false);
        }

        public async Task<string> Tiles1Async(int mapTypeId)
        {
            // GetTileUrlAsync is called at point 0,0 with the map type's scale truncated to an
            // int, and its result is discarded. An unknown map type passes scale 0.
            await GetTileUrlAsync(mapTypeId, 0, 0, (int)await ScaleAsync(mapTypeId).ConfigureAwait(false)).ConfigureAwait(false);
            return await ReadUrlAsync(mapTypeId, d => d.Tiles1).ConfigureAwait(false);
        }

        public async Task<string> Tiles2Async(int mapTypeId)
        {
            await GetTileUrlAsync(mapTypeId, 0, 0, (int)await ScaleAsync(mapTypeId).ConfigureAwait(false)).ConfigureAwait(false);
            return await ReadUrlAsync(mapTypeId, d => d.Tiles2).ConfigureAwait(false);
        }

        private async Task<string> ReadUrlAsync(int mapTypeId, Func<MapTypeData, string> read)
        {
            // Holds _mutex so the read cannot overlap a change to _mapTypeData made under the same
            // lock.
            using (await _mutex.LockAsync().ConfigureAwait(false))
                return _mapTypeData.TryGetValue(mapTypeId, out var mtd) ? read(mtd) : null;
        }

        public async Task<OMN3MapType> GetAtPointAsync(OPoint point, bool refresh)
        {
            // With refresh set, Reset runs before the map types are searched.
            if (refresh)
                Reset();

            var quadkey = GoogleMaps.TileXYToQuadKey((int)point.X, (int)point.Y, point.LevelOfDetail);
            // Map types are tried in the order MapTypeIds gives them, and the first whose coverage
            // touches the tile wins, so that order decides between overlapping maps.
            foreach (var mapTypeId in await MapTypeIds)
            {
                var mapType = await GetMapTypeAsync(mapTypeId).ConfigureAwait(false);
                if (mapType != null && mapType.AlertContourCoverage.IntersectsTile(quadkey))
                    return mapType;
            }

            return null;
        }

        public int GetLayer(int mapTypeId, int levelsAboveMax)
        {
            var mapType = GetMapType(mapTypeId);
            // The level is clamped to the map type's minimum. With minimum 10, maximum 16 and
            // levelsAboveMax 8, 16 − 8 = 8 is raised to 10. An unknown map type gives 0.
            return mapType == null ? 0 : Math.Max(mapType.MinLevelOfDetail, mapType.MaxLevelOfDetail - levelsAboveMax);
        }

        public int Coverage(string quadkey, int mapTypeId)
        {
            var mapType = GetMapType(mapTypeId);
            return mapType != null && mapType.AlertContourCoverage.IntersectsTile(quadkey) ? 1 : 0;
        }

        /// <summary>
        /// The shift of the tile's centre between WGS84 and the British or Irish datums; none for
        /// the others.
        /// </summary>
        public (double X, double Y) ConvertToDatum(GPDatum datum, string quadkey)
        {
            GPGeodesy.Datum to;
            switch (datum)
            {
                case GPDatum.nOSGB36:
                case GPDatum.nOSGB36LatLon:
                case GPDatum.nNatGridUK:
                    to = GPGeodesy.OSGB36;
                    break;
                case GPDatum.nOSI65:
                case GPDatum.nTM75:
                    to = GPGeodesy.Ireland;
                    break;
                default:
                    return (0, 0);
            }

            // The quadkey's length is its zoom level. Adding 128 moves half of a 256-pixel tile
            // along each axis, reaching the tile's centre.
            var pixel = GoogleMaps.GetPixelCoordinatesFromQuadkey(quadkey);
            var centre = GoogleMaps.PixelToLatLon(pixel.X + 128, pixel.Y + 128, quadkey.Length);
            double latitude = centre.Latitude, longitude = centre.Longitude;
            GPGeodesy.Shift(GPGeodesy.WGS84, to, ref latitude, ref longitude);
            var shifted = GoogleMaps.LatLonToPixel(latitude, longitude, quadkey.Length);
            // The shift is in pixels at the quadkey's level, not in degrees or metres: the shifted
            // centre's pixel position minus the unshifted one.
            return (shifted.X - pixel.X - 128, shifted.Y - pixel.Y - 128);
        }

        public void SendMessage(ProjectMessage message)
        {
            lock (_messages)
                _messages.Add(message);
        }

        public List<ProjectMessage> ProjectMessages()
        {
            lock (_messages)
            {
                // Served messages are dropped on every read, and the copy returned lets callers
                // iterate it outside the lock.
                _messages.RemoveAll(m => m.msgStatus == MsgStatus.Served);
                return _messages.ToList();
            }
        }

        /// <summary>
        /// One cache-tile message for the quadkey of the "getTile" message.
        /// </summary>
        public Task<List<ProjectMessage>> CacheTileMessagesAsync(ProjectMessage message)
        {
            // Nothing is awaited: the list is built at once and returned as an already-completed
            // task, with its one message marked Underway.
            return Task.FromResult(new List<ProjectMessage>
            {
                new ProjectMessage { queName = "cacheTile", mapTypeId = message.mapTypeId, Quadkey = message.Quadkey, msgStatus = MsgStatus.Underway }
            });
        }
    }
}
