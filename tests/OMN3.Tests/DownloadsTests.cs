using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TelreTra.Interfaces;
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
        private Process _server;

        public DownloadsTests()
        {
            Directory.CreateDirectory(_folder);
            Environment.SetEnvironmentVariable("HOME", _folder);
        }

        public void Dispose()
        {
            if (_server != null)
            {
                _server.Kill();
                _server.WaitForExit();
            }

            Directory.Delete(_folder, true);
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Serves folder "server" over HTTP and names it as the map server; gives a store of 7 of that size.
        /// </summary>
        private byte[] StartServer(int size)
        {
            var store = new byte[size];
            new Random(1).NextBytes(store);
            Directory.CreateDirectory(Path.Combine(_folder, "server", "files", "7"));
            File.WriteAllBytes(Path.Combine(_folder, "server", "files", "7", "0313.db3"), store);
            int port = FreePort();
            _server = Process.Start(new ProcessStartInfo("python3", $"-m http.server --bind 127.0.0.1 {port}")
            {
                WorkingDirectory = Path.Combine(_folder, "server"),
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            Preferences.Set(OMN3.Const.Settings.MapServerUrl, $"http://127.0.0.1:{port}");
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return store;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }

            throw new TimeoutException("map server did not start");
        }

        /// <summary>
        /// The map type service's files base, "files/7/"; nothing else of it is used.
        /// </summary>
        public class MapTypes : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args) =>
                method.Name == nameof(IMapTypeService.Files1Async) ? Task.FromResult("files/7/") : throw new NotSupportedException(method.Name);
        }

        private static DownloadServiceNew Service() => new DownloadServiceNew(DispatchProxy.Create<IMapTypeService, MapTypes>());

        [Fact]
        public async Task StoreDownloadsIntoItsFileWithProgress()
        {
            var store = StartServer(300_000);
            var target = Path.Combine(_folder, "tiles", "7", "0313.db3");
            var progress = new List<float>();

            Assert.True(await Service().GetBlobAsFileAsync("0313.db3", target, 7, false, (url, pct) =>
            {
                progress.Add(pct);
                return Task.CompletedTask;
            }));

            Assert.Equal(store, File.ReadAllBytes(target));
            Assert.Equal(100f, progress.Last());
            Assert.Equal(progress.OrderBy(p => p), progress);
            Assert.False(await Service().GetBlobAsFileAsync("0000.db3", Path.Combine(_folder, "tiles", "7", "0000.db3"), 7, false));
            Assert.False(File.Exists(Path.Combine(_folder, "tiles", "7", "0000.db3")));
        }

        [Fact]
        public async Task CancelledDownloadLeavesNoFile()
        {
            StartServer(3_000_000);
            var target = Path.Combine(_folder, "tiles", "7", "0313.db3");
            using (var cts = new CancellationTokenSource())
            {
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => Service().GetBlobAsFileAsync("0313.db3", target, 7, false, (url, pct) =>
                {
                    cts.Cancel();
                    return Task.CompletedTask;
                }, cts.Token));
            }

            Assert.Empty(Directory.GetFiles(Path.Combine(_folder, "tiles", "7")));
        }

        [Fact]
        public void SideLoadAnswersAPingAndReceivesAPackage()
        {
            var packages = Directory.CreateDirectory(Path.Combine(_folder, "packages")).FullName;
            int port = FreePort();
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
