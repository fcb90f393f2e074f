using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ALVATIA.Map;
using OMN3.Const;
using TelreTra.Services;
using Xamarin.Essentials;
using Xamarin.Forms.Platform.MacOS;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// The GPS shares the device, the settings file ($HOME) and the open GPX files, so its tests run alone.
    /// </summary>
    [CollectionDefinition("GPS", DisableParallelization = true)]
    public class GpsCollection
    {
    }

    [Collection("GPS")]
    public class GpsTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "omn3-gps-" + Guid.NewGuid().ToString("N"));
        private readonly string _fixes;
        private readonly GPSConnectionService _gps = new GPSConnectionService();

        public GpsTests()
        {
            Directory.CreateDirectory(_home);
            Environment.SetEnvironmentVariable("HOME", _home);
            Xamarin.Forms.Forms.Init();
            GPXManager.GPXS.Clear();
            _fixes = Path.Combine(_home, "fixes.txt");
        }

        public void Dispose()
        {
            _gps.StopGPSAsync().Wait();
            Directory.Delete(_home, true);
        }

        private GPX OpenGpx()
        {
            string file = Path.Combine(_home, "walk.gpx");
            File.WriteAllText(file, @"<?xml version=""1.0"" encoding=""utf-8""?>
<gpx version=""1.1"" creator=""test"" xmlns=""http://www.topografix.com/GPX/1/1"">
  <trk><name>Old</name><trkseg><trkpt lat=""51.0"" lon=""-1.0"" /></trkseg></trk>
</gpx>");
            var gpx = GPX.LoadFile(file);
            GPXManager.GPXS.Add(gpx);
            return gpx;
        }

        private async Task ConnectAsync(string aFirstFix)
        {
            File.WriteAllText(_fixes, aFirstFix + "\n");
            Preferences.Set(Settings.GPSPositionsFile, _fixes);
            await _gps.StartGPSAsync();
            Assert.True(_gps.GPSOn);
            await WaitFor(() => _gps.Location != null);
        }

        private static async Task WaitFor(Func<bool> aCondition)
        {
            for (int i = 0; i < 200 && !aCondition(); i++)
            {
                MainThreadQueue.RunPending();
                await Task.Delay(50);
            }
            Assert.True(aCondition());
        }

        [Fact]
        public async Task TracklogFromTheDeviceGoesIntoTheOpenGpx()
        {
            var gpx = OpenGpx();
            await ConnectAsync("52.0 -1.0 100 2021-06-01T10:00:00Z");
            Assert.Equal(100, _gps.Location.Altitude);

            await _gps.StartTracklogAsync();
            File.AppendAllText(_fixes, "52.01 -1.0 110 2021-06-01T10:01:00Z\n52.02 -1.0 120 2021-06-01T10:02:00Z\n");
            await WaitFor(() => _gps.TracklogTrkseg.TrackPoints.Count == 3);
            await _gps.StopTracklogAsync();

            Assert.False(_gps.TracklogRecording);
            Assert.Equal(2, gpx.Tracks.Count);
            var saved = GPX.LoadFile(gpx.FileName).Tracks.Last().trkseg.Single().TrackPoints;
            Assert.Equal(new[] { 52.0, 52.01, 52.02 }, saved.Select(x => x.lat));
            Assert.Equal(new[] { 100m, 110m, 120m }, saved.Select(x => x.ele));
            Assert.Equal(new DateTime(2021, 6, 1, 10, 2, 0), saved.Last().time.ToUniversalTime());
        }

        [Fact]
        public async Task PausedTracklogLeavesFixesOut()
        {
            OpenGpx();
            await ConnectAsync("52.0 -1.0");
            await _gps.StartTracklogAsync();

            await _gps.PauseTracklogAsync();
            File.AppendAllText(_fixes, "53.0 -1.0\n");
            await WaitFor(() => _gps.Location.Latitude == 53.0);
            await _gps.ResumeTracklogAsync();
            File.AppendAllText(_fixes, "54.0 -1.0\n");
            await WaitFor(() => _gps.TracklogTrkseg.TrackPoints.Count == 2);

            Assert.Equal(new[] { 52.0, 54.0 }, _gps.TracklogTrkseg.TrackPoints.Select(x => x.lat));
        }

        [Fact]
        public async Task NoDeviceWhenNoPositionsFileIsSet()
        {
            await _gps.StartGPSAsync();

            Assert.False(_gps.GPSOn);
            Assert.Null(_gps.Location);
        }
    }
}
