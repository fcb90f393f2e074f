using Newtonsoft.Json;
using Nito.AsyncEx;
using ALVATIA.Grids.GPs;
using OMN3.Map;
using TelreTra.DataObject;
using TelreTra.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using OMN3.macOS.Map;

namespace TelreTra.Services
{
    public partial class MapTypeService : IMapTypeService
    {
        /// <summary>
        /// Per map type download URLs, filled lazily by FilesAsync and GetTileUrlAsync and never
        /// cleared by Reset.
        /// </summary>
        private readonly ConcurrentDictionary<int, MapTypeData> _mapTypeData;
        private ConcurrentDictionary<int, OMN3MapType> _mapTypes;
        /// <summary>
        /// Static and shared by all instances; created with a count of 1 in the static constructor.
        /// </summary>
        private static readonly SemaphoreSlim _downloadUrls;
        private readonly AsyncLock _mutex;
        
        /// <summary>
        /// Holds the downloaded URLs for the files and tiles of a map type.
        /// </summary>
        private class MapTypeData
        {
            // Map file URLs
            public string Files1 { get; set; } // URL to not rotated MapTypeImageFiles.shp file
            public string Files2 { get; set; } // URL to rotated MapTypeImageFiles.shp file
            public string Tiles1 { get; set; } // URL to not rotated MapTypeImage.shp and MapTypeImage.shx file
            public string Tiles2 { get; set; } // URL to rotated MapTypeImage.shp and MapTypeImage.shx file
            /// <summary>
            /// Copied from nowhere in this class; GetMaxProcessedAsync reads MaxProcessed from the
            /// map type, not from this field.
            /// </summary>
            public int MaxProcessed { get; set; }
        }

        /// <summary>
        /// Creates a new AsyncLazy, so the next await of MapTypeIds starts a fresh fetch while
        /// anyone already holding the old instance keeps its result.
        /// </summary>
        public void Init()
        {
            MapTypeIds = new AsyncLazy<List<int>>(GetMapTypeIdsAsync);
        }

        #region MapTypeIds

        /// <summary>
        /// Gets the MapTypeIds lazily using AsyncLazy. The lazy ensures that no matter how many times this is run
        /// only one operation is created. 
        /// </summary>
        /// <value>The map type ids.</value>
        public AsyncLazy<List<int>> MapTypeIds { get; private set; }

        #endregion

        /// <summary>
        /// Clear the local cache and force a reload of the MapTypes from the database.
        /// </summary>
        public void Reset()
        {
            // Creates the dictionary if it is missing before clearing it, so Reset works even when
            // _mapTypes is null.
            if (_mapTypes == null)
                _mapTypes = new ConcurrentDictionary<int, OMN3MapType>();
            _mapTypes?.Clear(); // Clear the local copy which isn't persisted
            // Init must run after the clear so the ids are reloaded along with the emptied map
            // type cache.
            Init();
        }

        /// <summary>
        /// Releases the mutex lock, but in the process gathers some information about where it was called from
        /// which helps if there are problems with locks being in the wrong places by giving us something to look for.
        /// </summary>
        /// <param name="file">File.</param>
        /// <param name="line">Line.</param>
        /// <param name="member">Member.</param>
        private void ReleaseLock([CallerFilePath] string file = null, [CallerLineNumber] int line = 0, [CallerMemberName] string member = null) 
        {
            // The caller information is captured but not used here. _releaseLock runs while _mutex
            // is held.
            using (_mutex.Lock())
                _releaseLock();
        }

        #region MaxProcessed

        public async Task<int> GetMaxProcessedAsync(int mapTypeId)
        {
            // Every read of a cached map type goes through _mutex, so _GetMapTypeAsync never runs
            // at the same time as another reader or a Reset-driven reload.
            using (await _mutex.LockAsync())
                return (await _GetMapTypeAsync(mapTypeId)).MaxProcessed;
        }

        #region Old Code
        public int GetMaxProcessed(int mapTypeId)
        {
            using (_mutex.Lock())
            {
                // Holds the non-reentrant _mutex while blocking on .Result. The task must
                // therefore complete without needing _mutex itself.
                return (_GetMapTypeAsync(mapTypeId).Result).MaxProcessed;
            }
        }
        #endregion

        #endregion

        #region Grids

        #region Old Code
        /// <summary>
        /// Gets the fill value for a Grid MapTypeImage
        /// </summary>
        /// <returns>The grid fill value.</returns>
        /// <param name="mapTypeId">Map type identifier.</param>
        /// <param name="left">Left.</param>
        /// <param name="right">Right.</param>
        /// <param name="bottom">Bottom.</param>
        /// <param name="top">Top.</param>
        public async Task<GPDatum> GetGridFillValueAsync(int mapTypeId, float left, float right, float bottom, float top)
        {
            GPDatum result;

            using (await _mutex.LockAsync())
                result = (await _GetMapTypeAsync(mapTypeId)).GridAttributes.FillParameter(left, right, bottom, top);

            return result;

        }

        public async Task<float> GetGridLatMinimum(int mapTypeId)
        {
            float result;

            using (await _mutex.LockAsync())
                result = (await _GetMapTypeAsync(mapTypeId)).GridAttributes.MinLatitude;

            return result;
        }

        public async Task<float> GetGridLatMaximum(int mapTypeId)
        {
            float result;

            using (await _mutex.LockAsync())
                result = (await _GetMapTypeAsync(mapTypeId)).GridAttributes.MaxLatitude;

            return result;
        }

        public async Task<float> GetGridLatitudeOriginAsync(int mapTypeId)
        {
            float result;

            using (await _mutex.LockAsync())
                result = (await _GetMapTypeAsync(mapTypeId)).GridAttributes.LatitudeOrigin;

            return result;
        }

        public async Task<float> GetGridLatitudeIntervalAsync(int mapTypeId)
        {
            float result;

            using (await _mutex.LockAsync())
                result = (await _GetMapTypeAsync(mapTypeId)).GridAttributes.LatitudeInterval;

            return result;
        }
        #endregion

        #endregion

        #region Polygons and Alert Contours
        public async Task<List<wgs84Polygon>> GetPolygonsAsync(int mapTypeId)
        {
            List<wgs84Polygon> result;
            using (await _mutex.LockAsync())
                result = (await _GetMapTypeAsync(mapTypeId)).Shapes;
            return result;
        }
        public async Task<Coverage> GetAlertContourAsync(int mapTypeId)
        {
            Coverage result;
            using (await _mutex.LockAsync())
                result = (await _GetMapTypeAsync(mapTypeId)).AlertContourCoverage;
            return result;
        }
        #endregion

        #region URLs

        /// <summary>
        /// Whether a map type takes the interpolated URLs, Files2 and Tiles2, rather than Files1 and
        /// Tiles1.
        /// </summary>
        private static bool TakesInterpolated(OMN3MapType aMapType)
        {
            return aMapType.MapTypeCategory.Rotation != 0 && aMapType.Rotation == 0;
        }

        #region Grids
        public async Task<string> FilesAsync(int mapTypeId)
        {
            // _downloadUrls is static with a count of 1, so URL lookups are serialised across
            // every MapTypeService instance. This also keeps two callers from downloading the same
            // map type's URLs at once.
            await _downloadUrls.WaitAsync();
            string result;
            try
            {
                var mapType = await GetMapTypeAsync(mapTypeId);

                if (mapType == null) return null;

                MapTypeData mtd;
                if (!_mapTypeData.TryGetValue(mapTypeId, out mtd))
                {
                    mtd = new MapTypeData();
                    // GetOrAdd's return value is dropped. If another entry was added first, mtd is
                    // a detached object and the URLs written to it are not cached.
                    _mapTypeData.GetOrAdd(mapTypeId, mtd);
                }

                // Both URLs are fetched while Files1 is null or empty, or while Files2 is for a
                // map type that takes it. If a fetch keeps returning null, both downloads are
                // retried on every call.
                if (String.IsNullOrEmpty(mtd.Files1)
                    || (String.IsNullOrEmpty(mtd.Files2) && TakesInterpolated(mapType)))
                {
                await this
                            .GetFileUrlsSafeAsync( new FileDownloadInfo(mapType) {
                                                                                  WhichFile = FileDownloadInfo.FileType.Files,
                                                                                  Interpolated = false,
                                                                                 })
                            .ContinueWith(t =>
                                            {
                                                // A null result leaves the cached URL untouched, so
                                                // a later call retries. The write is taken under
                                                // _mutex because the getters read these fields under
                                                // the same lock.
                                                if (t.Result != null)
                                                    using (_mutex.Lock())
                                                        mtd.Files1 = t.Result;
                                            });

                   await this
                            .GetFileUrlsSafeAsync(new FileDownloadInfo(mapType) {
                                                                                  WhichFile = FileDownloadInfo.FileType.Files,
                                                                                  Interpolated = true,
                                                                                 })
                            .ContinueWith(t => { if (t.Result != null) using (_mutex.Lock()) mtd.Files2 = t.Result; });
                }

                // Only a category with a non-zero rotation whose own Rotation is 0 takes the
                // interpolated (Files2) URL; every other map type takes the plain one. For
                // example, category rotation 90 with map rotation 0 gives Files2, while category
                // rotation 0 or map rotation 45 gives Files1.
                if (TakesInterpolated(mapType))
                    using (await _mutex.LockAsync())
                        result = mtd.Files2;
                else
                    using (await _mutex.LockAsync())
                        result = mtd.Files1;
            }
            finally
            {
                // Released in finally so that an early null return or a failed download cannot
                // leave the static semaphore held, which would block every later URL request in
                // the process.
                _downloadUrls.Release();
            }

            return result;
        }

        #region Old Code
        public string Files(int mapTypeId)
        {
            // Waits on the same static semaphore as the async paths, so a blocking call and an
            // async call cannot download at the same time.
            _downloadUrls.Wait();
            string result;
            try
            {
                var mapType = GetMapTypeAsync(mapTypeId).Result;

                if (mapType == null)
                    return null;

                if (!_mapTypeData.TryGetValue(mapTypeId, out var mtd))
                {
                    mtd = new MapTypeData();
                    _mapTypeData.GetOrAdd(mapTypeId, mtd);
                }

                // Synchronous twin of FilesAsync: each download is waited on with Wait(), so the
                // two URLs are fetched one after the other on the calling thread.
                if (String.IsNullOrEmpty(mtd.Files1)
                    || (String.IsNullOrEmpty(mtd.Files2) && TakesInterpolated(mapType)))
                {
                    this
                        .GetFileUrlsSafeAsync(new FileDownloadInfo(mapType)
                        {
                            WhichFile = FileDownloadInfo.FileType.Files,
                            Interpolated = false,
                        })
                        .ContinueWith(t =>
                            {
                                if (t.Result != null)
                                    using (_mutex.Lock())
                                        mtd.Files1 = t.Result;
                            })
                        .Wait();

                    this
                        .GetFileUrlsSafeAsync(new FileDownloadInfo(mapType)
                        {
                            WhichFile = FileDownloadInfo.FileType.Files,
                            Interpolated = true,
                        })
                        .ContinueWith(t =>
                        {
                            if (t.Result != null)
                                using (_mutex.Lock())
                                    mtd.Files2 = t.Result;
                        })
                        .Wait();
                }

                if (TakesInterpolated(mapType))
                    using (_mutex.Lock())
                        result = mtd.Files2;
                else
                    using (_mutex.Lock())
                        result = mtd.Files1;
            }
            finally
            {
                _downloadUrls.Release();
            }

            return result;

        }
        #endregion

        #endregion

        #region Tiles
        /// <summary>
        /// Given a MapType, Lat, Lon, and Scale value, return a URL to the appropriate MapTypeImage tile file
        /// </summary>
        /// <returns>The tile URL.</returns>
        /// <param name="mapTypeID">Map type identifier.</param>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        /// <param name="scale">Scale.</param>
        public async Task<string> GetTileUrlAsync(int mapTypeID, float latitude, float longitude, int scale)
        {
            string result;
            MapTypeData mtd;
            // The semaphore is taken before the lookup and only released in finally, so the early
            // return for an unknown map type still frees it.
            await _downloadUrls.WaitAsync();

            try
            {
                // Blocks on the task with .Result even though this method is async, so the calling
                // thread waits for the map type lookup.
                var mapType = GetMapTypeAsync(mapTypeID).Result;

                if (mapType == null) return null;

                if (!_mapTypeData.TryGetValue(mapTypeID, out mtd))
                {
                    mtd = new MapTypeData();
                    _mapTypeData.GetOrAdd(mapTypeID, mtd);
                }

                // Tile URLs are cached once per map type, not per position: the map server gives
                // a map type one tile URL, with {quadkey} where the tile's quadkey goes, whatever
                // latitude, longitude and scale are passed.
                if (String.IsNullOrEmpty(mtd.Tiles1)
                    || (String.IsNullOrEmpty(mtd.Tiles2) && TakesInterpolated(mapType)))
                {
                    await this.GetFileUrlsSafeAsync(new FileDownloadInfo(mapType)
                    {
                        Scale = scale,
                        FileName = FileNameSimple(latitude, longitude, scale),
                        WhichFile = FileDownloadInfo.FileType.Tiles,
                        Interpolated = false,
                    })
                        .ContinueWith(t => { if (t.Result != null) using (_mutex.Lock()) mtd.Tiles1 = t.Result; });

                    await this.GetFileUrlsSafeAsync(new FileDownloadInfo(mapType)
                    {
                        Scale = scale,
                        FileName = FileNameSimple(latitude, longitude, scale),
                        WhichFile = FileDownloadInfo.FileType.Tiles,
                        Interpolated = true,
                    })
                        .ContinueWith(t => { if (t.Result != null) using (_mutex.Lock()) mtd.Tiles2 = t.Result; });
                }

                // Same rule as for files: rotated category with an unrotated map type picks
                // Tiles2, otherwise Tiles1.
                if (TakesInterpolated(mapType))
                    using (await _mutex.LockAsync())
                        result = mtd.Tiles2;
                else
                    using (await _mutex.LockAsync())
                        result = mtd.Tiles1;
            }
            finally
            {
                _downloadUrls.Release();
            }

            return result;
        }
        #endregion

        #endregion
        #region Private Functions

        static MapTypeService ()
        {
            // Count 1 makes this semaphore a process-wide lock around URL downloads.
            _downloadUrls = new SemaphoreSlim(1);
        }

        public MapTypeService()
        {
            _mapTypes = new ConcurrentDictionary<int, OMN3MapType>(); 
            _mutex = new AsyncLock();
            
            _mapTypeData = new ConcurrentDictionary<int, MapTypeData>();
        }



        #region GetMapTypeIdsAsync

        #region Old Code
        public List<int> GetMapTypeIds()
        {
            using (_mutex.Lock())
                return _GetMapTypeIdsAsync().Result;
        }
        #endregion

        #endregion

        #region GetMapTypeAsync

        #region Old Code
        public OMN3MapType GetMapType(int mapTypeId)
        {
            using (_mutex.Lock())
                return _GetMapTypeAsync(mapTypeId).Result;
        }
        #endregion

        #endregion

        #endregion
    }
}
