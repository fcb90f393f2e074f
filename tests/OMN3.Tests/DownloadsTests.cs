using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using OMN3.macOS.Map;
using OMN3.Map;
using SQLite;
using TelreTra.DataObject;
using TelreTra.Maps.MyMaps;
using TelreTra.Services;
using Xamarin.Essentials;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// Downloads from a static map server, the sideload receiver and the My Maps download gate.
    /// </summary>
    public class DownloadsTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "omn3-dl-" + Guid.NewGuid().ToString("N"));
        private readonly byte[] _store = new byte[3_000_000];
        private readonly StaticServer _server;
        private readonly SQLiteConnection _connection;
        private readonly DatabaseService _database;
        private readonly DownloadServiceNew _downloads;
        private readonly TileIO _tileIO;

        /// <summary>
        /// A map server offering map "South" of type 7, whose coverage holds store 0313, and the
        /// program's services over it.
        /// </summary>
        public DownloadsTests()
        {
            Environment.SetEnvironmentVariable("HOME", _folder);
            var server = Path.Combine(_folder, "server");
            Directory.CreateDirectory(Path.Combine(server, "urls"));
            Directory.CreateDirectory(Path.Combine(server, "files", "7"));
            new Random(1).NextBytes(_store);
            File.WriteAllBytes(Path.Combine(server, "files", "7", "0313.db3"), _store);
            File.WriteAllText(Path.Combine(server, "files", "7", "index.json"), "[{\"Quad\": \"0313\", \"MaxVersion\": 1}, {\"Quad\": \"1202\"}]");
            File.WriteAllText(Path.Combine(server, "urls", "7.json"), "{\"Files1\": \"files/7/\"}");
            var south = new wgs84Polygon { Points = new List<wgs84Pt> { new wgs84Pt(-3e6, 50e6), new wgs84Pt(0, 53e6) } };
            File.WriteAllText(Path.Combine(server, "maps.json"), "[{\"id\": \"m1\", \"MapName\": \"South\", \"ProductName\": \"England\", \"MapTypeId\": 7, \"Polygons\": \""
                + Convert.ToBase64String(new Coverage(new List<wgs84Polygon> { south }).ToBytes()) + "\"}]");
            _server = new StaticServer(server);
            Preferences.Set(OMN3.Const.Settings.MapServerUrl, _server.Url);

            _connection = new SQLiteConnection(Path.Combine(_folder, "omn3.db3"));
            _database = new DatabaseService(_connection, _folder);
            _connection.Insert(new OMN3MapType { Id = "7", MapTypeId = 7, MaxLevelOfDetail = 16 });
            var mapTypes = new MapTypeService(_database);
            _downloads = new DownloadServiceNew(mapTypes);
            _tileIO = new TileIO(_downloads, mapTypes);
            _tileIO.SetDirectory(Path.Combine(_folder, "Tiles"));
        }

        public void Dispose()
        {
            _server.Dispose();
            _connection.Dispose();
            Directory.Delete(_folder, true);
        }

        [Fact]
        public async Task MapDownloadsItsStoresFromTheMapServer()
        {
            var myMaps = new MyMapsService(_tileIO, _tileIO, _database);
            await myMaps.ExpandCollapseItemAsync((await myMaps.VisibleMaps()).Single(m => m.IsProduct && m.ProductName == "England"));
            var south = (await myMaps.VisibleMaps()).Single(m => m.MapName == "South");

            await myMaps.DownloadAsync(south);

            Assert.Equal(_store, File.ReadAllBytes(Path.Combine(_tileIO.TilesPath, "7", "0313.db3")));
            Assert.False(File.Exists(Path.Combine(_tileIO.TilesPath, "7", "1202.db3")));
            Assert.Equal(MapStatus.Downloaded, south.Status);
        }

        [Fact]
        public async Task DownloadReportsProgressAndStopsOnCancel()
        {
            var target = Path.Combine(_folder, "Tiles", "7", "0313.db3");
            var progress = new List<float>();
            using (var cts = new CancellationTokenSource())
            {
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => _downloads.GetBlobAsFileAsync(_server.Url + "files/7/0313.db3", target, 7, false, (url, pct) =>
                {
                    progress.Add(pct);
                    if (progress.Count == 2)
                        cts.Cancel();
                    return Task.CompletedTask;
                }, cts.Token));
            }

            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(target)));
            Assert.True(progress[0] > 0 && progress[1] > progress[0] && progress[1] < 100);
            Assert.False(await _downloads.GetBlobAsFileAsync(_server.Url + "files/7/0000.db3", target, 7, false));
        }

        [Fact]
        public void SideLoadAnswersAPingAndReceivesAPackage()
        {
            var packages = Directory.CreateDirectory(Path.Combine(_folder, "packages")).FullName;
            int port = StaticServer.FreePort();
            var sideLoad = new SideLoadService();
            sideLoad.Init(IPAddress.Loopback, port, packages);
            sideLoad.StartServer();

            using (var ping = new TcpClient("127.0.0.1", port))
            {
                ping.GetStream().Write(BitConverter.GetBytes(0));
                var answer = new byte[4];
                ping.GetStream().ReadExactly(answer);
                Assert.Equal(0, BitConverter.ToInt32(answer));
            }

            var content = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("tile store ", 2000)));
            var name = Encoding.Unicode.GetBytes("maps.sqlitedb");
            using (var sender = new TcpClient("127.0.0.1", port))
            {
                var stream = sender.GetStream();
                stream.Write(BitConverter.GetBytes(4 + 4 * name.Length));
                stream.Write(BitConverter.GetBytes(4 * name.Length));
                stream.Write(name.Concat(new byte[3 * name.Length]).ToArray());
                stream.Write(content);
            }

            var file = Path.Combine(packages, "maps.sqlitedb");
            for (int i = 0; i < 100 && !(File.Exists(file) && new FileInfo(file).Length == content.Length); i++)
                Thread.Sleep(50);
            sideLoad.StopServer();

            Assert.Equal(content, File.ReadAllBytes(file));
        }

        [Fact]
        public async Task OnlyAMapTheUserMayDownloadIsQueued()
        {
            var service = new MyMapsService(null, null, null);
            var map = new TelreTra.Map.Map { MapId = "a", Status = TelreTra.Maps.MyMaps.MapStatus.NotDownloaded };

            await service.DownloadAsync(map);

            Assert.False(service.HasProcessingToDo());
            map.PermissionToDownloadMap = true;
            Assert.True(await service.CanDownloadAsync(map));
        }
    }
}
