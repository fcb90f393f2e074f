/*
 * Drive the map manager's view model against a StaticServer over a folder laid out under a
 * temporary home directory. Each test checks what downloading, cancelling, resuming or sideloading
 * leaves on disk and in the map lists. The constructor points HOME there, writes the server's map
 * type, map and store files, puts the server address into Preferences and starts the program's
 * services, with tiles under AppData/Tiles. OpenAsync brings each view model to the same starting
 * state. Static state a test sets, such as StaticDataNew.Map or a DownloadProgress handler, is
 * reset in Dispose or a finally block.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using OMN3.Controls;
using OMN3.Download;
using OMN3.Helpers;
using OMN3.macOS.Map;
using OMN3.Map;
using OMN3.Services.HostedServices.Mapping;
using OMN3.Utils;
using OMN3.ViewModels;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using TelreTra.Interfaces;
using TelreTra.Maps;
using TelreTra.Maps.MyMaps;
using TelreTra.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using Settings = OMN3.Const.Settings;

namespace OMN3.Tests
{
    /// <summary>
    /// The map manager's view model on the program's own services, with a map server of the test's
    /// own offering map "South" of map type 7, whose one tile store is 0313.
    /// </summary>
    public class ManageMapsTests : IDisposable
    {
        /// <summary>
        /// With HOME set to this folder, the Application Support folder, and so every installed
        /// tile, lies under the test's own directory.
        /// </summary>
        private readonly string _home = Path.Combine(Path.GetTempPath(), "omn3-mm-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The 3,000,000 bytes are filled from seed 2, so the store's content is the same on every
        /// run, and the download tests compare the installed file to it byte for byte.
        /// </summary>
        private readonly byte[] _store = new byte[3_000_000];
        private readonly StaticServer _server;
        private string AppData => Path.Combine(_home, "Library", "Application Support", "OMN3");
        private string Installed => Path.Combine(AppData, "Tiles", "7");

        public ManageMapsTests()
        {
            Environment.SetEnvironmentVariable("HOME", _home);
            var server = Path.Combine(_home, "server");
            // In the server layout, urls/7.json sends map type 7's files to files/7/; its
            // index.json lists the one quad 0313, and 0313.db3 holds the store.
            Directory.CreateDirectory(Path.Combine(server, "urls"));
            Directory.CreateDirectory(Path.Combine(server, "files", "7"));
            new Random(2).NextBytes(_store);
            File.WriteAllBytes(Path.Combine(server, "files", "7", "0313.db3"), _store);
            File.WriteAllText(Path.Combine(server, "files", "7", "index.json"), "[{\"Quad\": \"0313\"}]");
            File.WriteAllText(Path.Combine(server, "urls", "7.json"), "{\"Files1\": \"files/7/\"}");
            // The coverage values are scaled by a million: the second value, 53e6, is read back as
            // a north edge of 53 in the download test. The same base64 text serves as the map
            // type's coverage and as map South's polygons.
            var south = Convert.ToBase64String(new Coverage(new List<wgs84Polygon>
            {
                new wgs84Polygon { Points = new List<wgs84Pt> { new wgs84Pt(-3e6, 50e6), new wgs84Pt(0, 53e6) } }
            }).ToBytes());
            File.WriteAllText(Path.Combine(server, "maptypes.json"), $"[{{\"id\": \"7\", \"MapTypeId\": 7, \"FullName\": \"Hills\", \"MinLevelOfDetail\": 10, \"MaxLevelOfDetail\": 11, \"Coverage\": \"{south}\"}}]");
            File.WriteAllText(Path.Combine(server, "maps.json"), $"[{{\"id\": \"m1\", \"MapName\": \"South\", \"ProductName\": \"England\", \"MapTypeId\": 7, \"Polygons\": \"{south}\"}}]");
            _server = new StaticServer(server);
            // The server address is set in Preferences before Startup.Init starts the services.
            Preferences.Set(Settings.MapServerUrl, _server.Url);

            Xamarin.Forms.Forms.Init();
            Startup.Init("appsettings.json");
            // Tiles are kept under AppData/Tiles, so map type 7 installs into Installed.
            App.Resolve<TileIO>().SetDirectory(Path.Combine(AppData, "Tiles"));
        }

        public void Dispose()
        {
            _server.Dispose();
            // StaticDataNew.Map is static; the home map test sets it, and clearing it keeps that
            // control out of later tests.
            StaticDataNew.Map = null;
            Directory.Delete(_home, true);
        }

        /// <summary>
        /// The window's view model with its lists read, the product opened and map South selected.
        /// </summary>
        private static async Task<ManageMapsViewModel> OpenAsync()
        {
            // Execute does not hand back the sync's task, so Waiting.For polls until Items exists
            // and IsSyncRunning is off. Single then requires exactly one product and exactly one
            // map named South.
            var viewModel = new ManageMapsViewModel();
            viewModel.CommandSync.Execute(null);
            await Waiting.For(() => viewModel.Items != null && !viewModel.IsSyncRunning);
            await viewModel.ExpandCollapseAsync(viewModel.Items.Single(m => m.IsProduct));
            viewModel.SelectedItem = viewModel.Items.Single(m => m.MapName == "South");
            return viewModel;
        }

        private static TelreTra.Map.Map Selected(ManageMapsViewModel viewModel) => (TelreTra.Map.Map)viewModel.SelectedItem;

        [Fact]
        public async Task DownloadInstallsTheMapAndItsMapType()
        {
            var viewModel = await OpenAsync();

            await viewModel.DownloadAsync();

            // The installed store must equal the served bytes. Map type 7 must be installed under
            // its name, its coverage must have a north edge of 53 to six places, and the download
            // queue must be empty again.
            Assert.Equal(_store, File.ReadAllBytes(Path.Combine(Installed, "0313.db3")));
            Assert.Equal(MapStatus.Downloaded, Selected(viewModel).Status);
            Assert.Contains((7, "Hills"), MapPlugin.InstalledMapTypes());
            Assert.Equal(53, App.Resolve<IMyCoverageService>().Coverage(7).North, 6);
            Assert.Empty(new MapFileQueue().MapFileQueueDictionary);
        }

        /// <summary>
        /// The map server's store holds MapViewTests' tiles: red where the home map is centred.
        /// </summary>
        [Fact]
        public async Task HomeMapDrawsTheMapOnceItsDownloadEnds()
        {
            var server = Path.Combine(_home, "server");
            MapViewTests.AddMapType(server, 7, "Hills", SKColors.Red, SKColors.Lime);
            // The 0.db3 store that AddMapType leaves under server/Tiles/7 moves into the served
            // folder, and the index now lists quad 0 instead of 0313.
            File.Move(Path.Combine(server, "Tiles", "7", "0.db3"), Path.Combine(server, "files", "7", "0.db3"));
            File.WriteAllText(Path.Combine(server, "files", "7", "index.json"), "[{\"Quad\": \"0\"}]");
            var map = new MapControl();
            StaticDataNew.Map = map;
            // A 512 × 512 layout puts pixel 256, 256 at the map's centre, which turns red once the
            // downloaded map is drawn.
            map.Content.Layout(new Rectangle(0, 0, 512, 512));
            var viewModel = await OpenAsync();

            await viewModel.DownloadAsync();

            await Waiting.For(() => SKBitmap.FromImage(((SKCanvasView)map.Content).Snapshot()).GetPixel(256, 256) == SKColors.Red);
        }

        [Fact]
        public async Task CancelLeavesNoHalfMapInstalled()
        {
            var viewModel = await OpenAsync();
            // The first progress report asks for a cancel, and the returned task is discarded.
            // DownloadProgress is static, so the handler is removed in finally before it can
            // cancel downloads in later tests.
            Action<double, string> cancel = (pct, message) => _ = viewModel.CancelAsync();
            TelreTra.Map.Map.DownloadProgress += cancel;
            try
            {
                await viewModel.DownloadAsync();
            }
            finally
            {
                TelreTra.Map.Map.DownloadProgress -= cancel;
            }

            // Installed must exist but hold no files, and the map type must not be installed or
            // queued.
            Assert.Empty(Directory.GetFiles(Installed));
            Assert.Equal(MapStatus.NotDownloaded, Selected(viewModel).Status);
            Assert.DoesNotContain(7, MapPlugin.InstalledMapTypeIds);
            Assert.Empty(new MapFileQueue().MapFileQueueDictionary);
        }

        /// <summary>
        /// The program ends while the store downloads (its download is held); the next start works
        /// through the queue, and the map manager then lists the map as downloaded.
        /// </summary>
        [Fact]
        public async Task QueuedMapResumesAtStart()
        {
            var viewModel = await OpenAsync();
            using var started = new ManualResetEventSlim();
            using var ended = new ManualResetEventSlim();
            // The handler blocks the downloading thread at its first progress report until ended
            // is set, then throws OperationCanceledException.
            Action<double, string> hold = (pct, message) =>
            {
                started.Set();
                ended.Wait();
                throw new OperationCanceledException();
            };
            TelreTra.Map.Map.DownloadProgress += hold;
            var download = viewModel.DownloadAsync();
            // started is waited on for up to 10 seconds; once the download is held, the handler is
            // removed so the resumed download runs without it.
            Assert.True(started.Wait(10000));
            TelreTra.Map.Map.DownloadProgress -= hold;

            // ProcessNextMap works through the queue while the first download is still blocked,
            // and a fresh view model is opened before that thread is released.
            MapsHelper.ProcessNextMap();
            var restarted = await OpenAsync();
            ended.Set();
            // The first download's task must end without throwing, or the await fails the test.
            await download;

            Assert.Equal(_store, File.ReadAllBytes(Path.Combine(Installed, "0313.db3")));
            Assert.Empty(new MapFileQueue().MapFileQueueDictionary);
            Assert.Equal(MapStatus.Downloaded, Selected(restarted).Status);
        }

        [Fact]
        public async Task SideloadedPackageLandsInThePackagesFolder()
        {
            int port = StartSideLoad();
            // The package consists of a 4-byte size equal to 4 plus the name field's length, then
            // that length, then the UTF-16 name padded with zeros to four times its byte count,
            // then the content. wales.sqlitedb has 28 name bytes, so the field takes 112 bytes and
            // the size is 116. The content is 11 × 500 = 5500 bytes.
            var content = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("tile store ", 500)));
            var name = Encoding.Unicode.GetBytes("wales.sqlitedb");
            try
            {
                Sideload(port, Int(4 + 4 * name.Length), Int(4 * name.Length), name.Concat(new byte[3 * name.Length]).ToArray(), content);

                var file = Path.Combine(App.PackagesFolder, "wales.sqlitedb");
                await Waiting.For(() => File.Exists(file) && new FileInfo(file).Length == content.Length);
                var viewModel = await OpenAsync();
                // The single entry reads "wales.sqlitedb (5500 bytes)".
                Assert.Equal(new[] { $"wales.sqlitedb ({content.Length} bytes)" }, viewModel.Packages);
            }
            finally
            {
                // The sideload server is stopped even when an assertion fails.
                App.Resolve<SideLoadService>().StopServer();
            }
        }

        /// <summary>
        /// Starts the sideload server on a free port of this machine, which it gives.
        /// </summary>
        private static int StartSideLoad()
        {
            // The loopback address and the free port go into Preferences before App.StartSideLoad
            // starts the server.
            int port = StaticServer.FreePort();
            Preferences.Set(Settings.SideLoadAddress, "127.0.0.1");
            Preferences.Set(Settings.SideLoadPort, port);
            App.StartSideLoad();
            return port;
        }

        /// <summary>
        /// Sends each piece of a package in a write of its own, a moment after the one before.
        /// </summary>
        private static void Sideload(int port, params byte[][] pieces)
        {
            // Each call opens its own connection, closed when the method returns; the 200 ms pause
            // between writes makes it likely that the pieces arrive in separate reads.
            using var sender = new TcpClient("127.0.0.1", port);
            foreach (var piece in pieces)
            {
                sender.GetStream().Write(piece);
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Four bytes in the machine's byte order, as BitConverter gives them.
        /// </summary>
        private static byte[] Int(int value) => BitConverter.GetBytes(value);

        /// <summary>
        /// The size header comes in two reads; a header of a negative size, a file name longer
        /// than its packet, or a packet cut short, is refused, and what comes next is still received.
        /// </summary>
        [Fact]
        public async Task SideloadReadsASplitHeaderAndRefusesABrokenOne()
        {
            int port = StartSideLoad();
            var name = Encoding.Unicode.GetBytes("dale.sqlitedb");
            var content = Encoding.ASCII.GetBytes("tile store");
            var header = Int(4 + 4 * name.Length);
            try
            {
                // Each call is its own connection. The first sends a negative size. The second
                // sends a size of 8 with a name length of 4000. The third sends a size of 100
                // followed only by the name length before the connection closes.
                Sideload(port, Int(-5));
                Sideload(port, Int(8), Int(4000), name.Take(4).ToArray());
                Sideload(port, Int(100), Int(4 * name.Length));
                // In the good package, the size is split after its first byte, and the rest
                // follows in one write with the name, the padding and 10 content bytes;
                // dale.sqlitedb has 26 name bytes, so the size is 4 + 104 = 108.
                Sideload(port, header.Take(1).ToArray(), header.Skip(1).Concat(Int(4 * name.Length)).Concat(name)
                    .Concat(new byte[3 * name.Length]).Concat(content).ToArray());

                var file = Path.Combine(App.PackagesFolder, "dale.sqlitedb");
                // Only this last package may produce the file, of exactly the 10 content bytes.
                await Waiting.For(() => File.Exists(file) && new FileInfo(file).Length == content.Length);
            }
            finally
            {
                App.Resolve<SideLoadService>().StopServer();
            }
        }

        [Fact]
        public async Task EachPartOfAFeatureBecomesOnePolygon()
        {
            // Two features: a MultiPolygon of two squares and a MultiLineString of two lines, each
            // part given as four corners without repeating the first.
            File.WriteAllText(Path.Combine(AppData, "fames.json"), @"{""type"": ""FeatureCollection"", ""features"": [
                {""geometry"": {""type"": ""MultiPolygon"", ""coordinates"": [[[[1, 50], [2, 50], [2, 51], [1, 51]]], [[[5, 50], [6, 50], [6, 51], [5, 51]]]]},
                 ""properties"": {""type"": ""Shop""}},
                {""geometry"": {""type"": ""MultiLineString"", ""coordinates"": [[[10, 50], [11, 50], [11, 51], [10, 51]], [[20, 50], [21, 50], [21, 51], [20, 51]]]},
                 ""properties"": {""type"": ""Road""}}]}");

            var polygons = await TelreTra.Map.wgs84GbbUtils.GbbToUtm33();

            // Each of the four parts becomes a polygon of its own with four points, in input
            // order, and its first point keeps the part's first longitude: 1, 5, 10 and 20.
            Assert.Equal(new[] { (1.0, 4), (5.0, 4), (10.0, 4), (20.0, 4) }, polygons.Select(p => (p.Points[0].lon, p.Points.Count)));
        }

        [Fact]
        public void MapTypeZoomsAreSavedOnceAfterALoadThatFailed()
        {
            // Two rows for map type 7, zooms 50.5 and 52, go into a real SQLite file.
            var rows = Path.Combine(_home, "rows.db3");
            using (var connection = new SQLite.SQLiteConnection(rows))
            {
                connection.CreateTable<MtzDataDb>();
                foreach (var zoom in new[] { "50.5", "52" })
                    connection.Insert(new MtzDataDb { MapTypeID = "7", MapTypeZoomID = zoom, Zoom = zoom, Name = "Hills", ShortName = "H", PkgDownload = "", PkgHistoric = "", PkgNewer = "", MapTypeName = "" });
            }
            var saved = Path.Combine(_home, "zooms.bin");

            // The load from bytes that are not a database fails first. The file is then loaded and
            // saved twice to one path, and the leading Int32 must count 2 entries, so the second
            // save does not add to the first.
            MapTypes.Load(Encoding.ASCII.GetBytes("not a database"));
            MapTypes.Load(rows);
            MapTypes.Save(saved);
            MapTypes.Save(saved);

            using (var reader = new BinaryReader(File.OpenRead(saved)))
                Assert.Equal(2, reader.ReadInt32());
        }

        [Fact]
        public void ZoomTextIsReadTheSameInACommaDecimalLocale()
        {
            var culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma for decimals and a dot to group thousands, so a culture-sensitive
            // parse would read 50.5 as 505; the texts must still give 50.5, 1.25 and 0.5. The
            // finally block restores the culture for later tests.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var data = new MtzData(new MtzDataDb { Zoom = "50.5", TileSide = "256", PkgSize = "1.25", CmPerPixel = "0.5" });

                Assert.Equal((50.5f, 1.25f, 0.5f), (data.Zoom, data.PkgSize, data.CmPerPixel));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
