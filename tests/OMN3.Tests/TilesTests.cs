/*
 * Tests tile stores, the tile cache and map-type URL lookup against one map type, 7, in a fresh
 * temporary home folder. The constructor creates the database, the map type row, the map type
 * service, the tile reader/writer pointed at a Tiles folder, and the cache built on both. Tests
 * write SQLite tile stores under Tiles/7, then read tiles back through the cache and check each
 * tile's status and decoded image. Some tests serve files from a local static HTTP server. HOME
 * and Preferences are process-wide, so the assembly attribute runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ALVATIA.Grids.GPs;
using OMN3.Const;
using OMN3.macOS.Map;
using OMN3.Map;
using omn3Functions.Shared.Map;
using SkiaSharp;
using SQLite;
using TelreTra.DataObject;
using TelreTra.Interfaces;
using TelreTra.Services;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OMN3.Tests
{
    /// <summary>
    /// Tile stores, the tile cache and the map types, on a database, a tiles folder and settings of
    /// a home folder of the test's own.
    /// </summary>
    public class TilesTests : IDisposable
    {
        /// <summary>
        /// A new folder for each test instance, so no files are left over from one test to another.
        /// </summary>
        private readonly string _home = Path.Combine(Path.GetTempPath(), "omn3-tiles-" + Guid.NewGuid().ToString("N"));
        private readonly SQLiteConnection _connection;
        private readonly DatabaseService _database;
        private readonly MapTypeService _mapTypes;
        private readonly TileIO _tileIO;
        private readonly TileCacheService _tileCache;

        public TilesTests()
        {
            Directory.CreateDirectory(_home);
            // This is set before the database and services are created, so anything they resolve
            // from HOME points into this test's folder.
            Environment.SetEnvironmentVariable("HOME", _home);
            _connection = new SQLiteConnection(Path.Combine(_home, "omn3.db3"));
            _database = new DatabaseService(_connection, _home);
            // The Box arguments are west, south, east and north. Coverage therefore spans
            // longitudes -3 to 0 and latitudes 50 to 53, and map type 7 allows levels 5 to 16.
            _connection.Insert(new OMN3MapType
            {
                Id = "7", MapTypeId = 7, FullName = "Hills", MinLevelOfDetail = 5, MaxLevelOfDetail = 16,
                MapDatum = GPDatum.nWGS84, Coverage = Box(-3, 50, 0, 53)
            });
            _mapTypes = new MapTypeService(_database);
            _tileIO = new TileIO(null, _mapTypes);
            _tileIO.SetDirectory(Path.Combine(_home, "Tiles"));
            _tileCache = new TileCacheService(null, _tileIO, _mapTypes);
        }

        public void Dispose()
        {
            // The connection is closed first, so the database file is not held open during the
            // recursive delete.
            _connection.Dispose();
            Directory.Delete(_home, true);
        }

        /// <summary>
        /// A coverage of one rectangle, as a record holds it.
        /// </summary>
        private static byte[] Box(double west, double south, double east, double north)
        {
            // Corners are in degrees multiplied by a million, listed counter-clockwise from the
            // south-west. For example, west -3 becomes -3000000.
            var polygon = new wgs84Polygon
            {
                Points = new List<wgs84Pt>
                {
                    new wgs84Pt(west * 1e6, south * 1e6), new wgs84Pt(east * 1e6, south * 1e6),
                    new wgs84Pt(east * 1e6, north * 1e6), new wgs84Pt(west * 1e6, north * 1e6)
                }
            };
            return new Coverage(new List<wgs84Polygon> { polygon }).ToBytes();
        }

        private static string Quad(double latitude, double longitude, int level)
        {
            var pixel = GoogleMaps.LatLonToPixel(latitude, longitude, level);
            // Integer-dividing the pixel position by 256 gives the tile column and row. The
            // resulting quadkey has one digit per level, so it has 12 digits at level 12.
            return GoogleMaps.TileXYToQuadKey((int)(pixel.X / 256), (int)(pixel.Y / 256), level);
        }

        private void WriteStore(string name, params (string Quad, byte[] Image)[] tiles)
        {
            var folder = Path.Combine(_tileIO.TilesPath, "7");
            Directory.CreateDirectory(folder);
            // The store file is named by a quadkey prefix. The using declaration closes it when
            // the method returns, before the cache reads it.
            using var store = new SQLiteConnection(Path.Combine(folder, name + ".db3"));
            store.CreateTable<DbTile>();
            store.CreateTable<DbIndex>();
            store.Insert(new DbIndex { Quad = name, Size = 1, MaxVersion = 3 });
            foreach (var tile in tiles)
                store.Insert(new DbTile { SubQuad = tile.Quad, Image = tile.Image, Size = tile.Image.Length });
        }

        private async Task<List<CacheTile>> Tiles(params string[] quads)
        {
            var tiles = new List<CacheTile>();
            // The first quad's length sets the level, so all quads passed in a single call must be
            // the same length.
            await foreach (var tile in _tileCache.GetTilesAsync(7, quads.ToList(), quads[0].Length, false))
                tiles.Add(tile);
            return tiles;
        }

        [Fact]
        public async Task StoredTileComesBackDecoded()
        {
            var quad = Quad(51.5, -1.5, 12);
            // The store is named after the tile's 8-digit prefix and holds only this red tile.
            WriteStore(quad.Substring(0, 8), (quad, MapViewTests.Png(SKColors.Red)));
            int loaded = 0;
            _tileCache.TileLoaded += () => loaded++;

            var tile = Assert.Single(await Tiles(quad));

            Assert.Equal(MapTileStatus.loaded, tile.Status);
            Assert.Equal(256, tile.Image.Width);
            Assert.Equal(256, tile.Image.Height);
            Assert.Equal(SKColors.Red, tile.Image.GetPixel(10, 10));
            var pixel = GoogleMaps.LatLonToPixel(51.5, -1.5, 12);
            // The cache's tile indices match the column and row that Quad derives from the same
            // position and level.
            Assert.Equal(((int)(pixel.X / 256), (int)(pixel.Y / 256)), (tile.Ix, tile.Iy));
            // For this single tile, the TileLoaded event fired exactly once.
            Assert.Equal(1, loaded);
        }

        /// <summary>
        /// A map type whose source tiles run the other way is drawn at a level above its deepest.
        /// </summary>
        [Fact]
        public async Task ReversedTileAboveTheDeepestLevelComesBackLoaded()
        {
            var mapType = _connection.Find<OMN3MapType>("7");
            // Only this setting differs from the first test. The quad, store and image are the
            // same, so the red pixel shows that the tile still resolves.
            mapType.SourceTilesY = 1;
            _connection.Update(mapType);
            var quad = Quad(51.5, -1.5, 12);
            WriteStore(quad.Substring(0, 8), (quad, MapViewTests.Png(SKColors.Red)));

            var tile = Assert.Single(await Tiles(quad));

            Assert.Equal(MapTileStatus.loaded, tile.Status);
            Assert.Equal(SKColors.Red, tile.Image.GetPixel(10, 10));
        }

        [Fact]
        public async Task TilesOutsideCoverageOrMissingOrBlankAreNotLoaded()
        {
            var blank = Quad(51.5, -1.5, 12);
            var missing = Quad(52.5, -0.5, 12);
            // This store uses a 6-digit prefix and holds a fully transparent tile for the first
            // position.
            WriteStore(blank.Substring(0, 6), (blank, MapViewTests.Png(SKColors.Transparent)));

            // Statuses come back in request order. The point at latitude 40, longitude 10 falls
            // outside the coverage box. The point at 52.5, -0.5 lies inside the box but has no
            // store.
            var tiles = await Tiles(Quad(40, 10, 12), missing, blank);

            // The blank tile exists in a store, yet it is reported Missing just like a tile with
            // no store at all.
            Assert.Equal(new[] { MapTileStatus.Null, MapTileStatus.Missing, MapTileStatus.Missing }, tiles.Select(t => t.Status));
            Assert.All(tiles, t => Assert.Null(t.Image));
        }

        [Fact]
        public async Task TileTheStoresLackIsFetchedAndKept()
        {
            var server = Path.Combine(_home, "server");
            var quad = Quad(51.5, -1.5, 12);
            Directory.CreateDirectory(Path.Combine(server, "urls"));
            Directory.CreateDirectory(Path.Combine(server, "tiles", "7"));
            // Tiles1 is a URL template whose {quadkey} placeholder names the blue PNG written on
            // the next line.
            File.WriteAllText(Path.Combine(server, "urls", "7.json"), "{\"Tiles1\": \"tiles/7/{quadkey}.png\"}");
            File.WriteAllBytes(Path.Combine(server, "tiles", "7", quad + ".png"), MapViewTests.Png(SKColors.Blue));
            using var http = new StaticServer(server);
            Preferences.Set(Settings.MapServerUrl, http.Url);
            var fetched = new TaskCompletionSource<string>();
            _tileCache.tileDownloaded += q => fetched.TrySetResult(q);

            // The first request finds no local store, so it returns Missing and starts a download
            // in the background. The download is reported through tileDownloaded.
            Assert.Equal(MapTileStatus.Missing, Assert.Single(await Tiles(quad)).Status);
            // The test waits up to ten seconds for the download to report the same quadkey before
            // asking again.
            Assert.Equal(quad, await fetched.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            var tile = Assert.Single(await Tiles(quad));

            Assert.Equal(MapTileStatus.loaded, tile.Status);
            Assert.Equal(SKColors.Blue, tile.Image.GetPixel(5, 5));
            // The downloaded tile is kept in a local store named str.db3, which is why the second
            // request loads it.
            Assert.True(File.Exists(Path.Combine(_tileIO.TilesPath, "7", "str.db3")));
        }

        /// <summary>
        /// A map type of a rotated category takes the interpolated URLs, asked for again while
        /// the map server has given none.
        /// </summary>
        [Fact]
        public async Task RotatedMapTypeTakesItsInterpolatedUrlsOnceTheServerGivesThem()
        {
            var mapType = _connection.Find<OMN3MapType>("7");
            mapType.CategoryRotation = 90;
            _connection.Update(mapType);
            var urls = Path.Combine(_home, "server", "urls", "7.json");
            Directory.CreateDirectory(Path.GetDirectoryName(urls));
            File.WriteAllText(urls, "{\"Files1\": \"files/7/\", \"Tiles1\": \"tiles/7/{quadkey}.png\"}");
            using var http = new StaticServer(Path.Combine(_home, "server"));
            Preferences.Set(Settings.MapServerUrl, http.Url);
            // The first URL file has only Files1 and Tiles1, so both rotated lookups return null.
            Assert.Null(await _mapTypes.Files2Async(7));
            Assert.Null(await _mapTypes.Tiles2Async(7));

            // The URL file is rewritten on the live server. The next lookups must therefore query
            // the server again rather than reuse the earlier null.
            File.WriteAllText(urls, "{\"Files1\": \"files/7/\", \"Files2\": \"files/7r/\", \"Tiles2\": \"tiles/7r/{quadkey}.png\"}");

            // The returned paths are prefixed with the server's base URL.
            Assert.Equal(http.Url + "files/7r/", await _mapTypes.Files2Async(7));
            Assert.Equal(http.Url + "tiles/7r/{quadkey}.png", await _mapTypes.Tiles2Async(7));
        }

        [Fact]
        public void RemoveFilesKeepsTheStoresTiles()
        {
            // The store 0313 holds two tiles. Both must still be loadable after the store file is
            // removed.
            WriteStore("0313", ("03131", MapViewTests.Png(SKColors.Red)), ("03132", MapViewTests.Png(SKColors.Green)));
            var fileName = Path.Combine(_tileIO.TilesPath, "7", "0313.db3");

            _tileIO.RemoveFiles(7, fileName);

            Assert.NotNull(_tileIO.LoadDbTile("03131", "7"));
            Assert.NotNull(_tileIO.LoadDbTile("03132", "7"));
        }

        /// <summary>
        /// A store whose tiles can't all go back in (its table asks for a column a tile lacks)
        /// keeps them all.
        /// </summary>
        [Fact]
        public void RemoveFilesThatCantPutATileBackKeepsTheStore()
        {
            var fileName = Path.Combine(_tileIO.TilesPath, "7", "0313.db3");
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (var store = new SQLiteConnection(fileName))
            {
                // This hand-written schema adds a required Layer column beyond the columns the
                // DbTile type supplies.
                store.Execute("create table DbTile (SubQuad varchar primary key, Version integer, Processed integer, Size integer, Image blob, Layer integer not null)");
                store.CreateTable<DbIndex>();
                // The raw insert sets Layer by hand, which is the only way a row can exist under
                // this schema.
                store.Execute("insert into DbTile (SubQuad, Image, Layer) values ('03131', ?, 1)", MapViewTests.Png(SKColors.Red));
            }

            _tileIO.RemoveFiles(7, fileName);

            Assert.NotNull(_tileIO.LoadDbTile("03131", "7"));
        }
    }
}
