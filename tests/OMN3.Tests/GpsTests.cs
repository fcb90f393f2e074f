/*
 * Tests the GPS connection and tracklog recording with fixes read from a positions file named in
 * the settings. Lines appended while connected arrive as new fixes, and Waiting.For polls until
 * they do. Some tests use a GPS service of their own, others go through the geolocation view model
 * on the services Startup registers, and one drives the program runner with no positions file at
 * all. The tests share HOME, the settings and GPXManager's static list of open files, so they run
 * one at a time. A test opens a GPX into that list first, and the recorded track is saved into
 * that file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ALVATIA.Map;
using OMN3.Const;
using OMN3.Resources;
using GeolocationViewModel = OMN3.ViewModels.GeolocationViewModel;
using StatsViewModel = OMN3.ViewModels.StatsViewModel;
using TelreTra.Services;
using Xamarin.Essentials;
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

    /// <summary>
    /// Joining this collection keeps these tests from running alongside other test classes.
    /// </summary>
    [Collection("GPS")]
    public class GpsTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "omn3-gps-" + Guid.NewGuid().ToString("N"));
        private readonly string _fixes;
        /// <summary>
        /// ConnectAsync uses this service directly, while ConnectThroughTheProgramAsync uses App's.
        /// </summary>
        private readonly GPSConnectionService _gps = new GPSConnectionService();

        public GpsTests()
        {
            Directory.CreateDirectory(_home);
            // HOME points at this test's folder before Forms starts.
            Environment.SetEnvironmentVariable("HOME", _home);
            Xamarin.Forms.Forms.Init();
            // The open files list is static, so without clearing it a file left open by an earlier
            // test would take the tracklog.
            GPXManager.GPXS.Clear();
            _fixes = Path.Combine(_home, "fixes.txt");
        }

        public void Dispose()
        {
            // Both services are stopped so that neither keeps reading the positions file; App's is
            // only stopped once Startup has set up its service provider.
            _gps.StopGPSAsync().Wait();
            if (Startup.ServiceProvider != null)
                App.GPSConnectionService.StopGPSAsync().Wait();
            Directory.Delete(_home, true);
        }

        private GPX OpenGpx()
        {
            // One track with one point, so a tracklog saved into this file becomes its second
            // track.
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
            // The file starts with only the first fix, and the service must report that fix before
            // the test goes on.
            File.WriteAllText(_fixes, aFirstFix + "\n");
            Preferences.Set(Settings.GPSPositionsFile, _fixes);
            await _gps.StartGPSAsync();
            Assert.True(_gps.GPSOn);
            await Waiting.For(() => _gps.Location != null);
        }

        /// <summary>
        /// Connects as the program does: through the geolocation view model, on the services
        /// Startup registers and starts.
        /// </summary>
        private async Task<GeolocationViewModel> ConnectThroughTheProgramAsync(string aFirstFix)
        {
            File.WriteAllText(_fixes, aFirstFix + "\n");
            Preferences.Set(Settings.GPSPositionsFile, _fixes);
            Startup.Init("appsettings.json");
            var geolocation = new GeolocationViewModel();
            Assert.True(await geolocation.ConnectAsync());
            await Waiting.For(() => App.GPSConnectionService.Location != null);
            return geolocation;
        }

        [Fact]
        public async Task TracklogFromTheDeviceGoesIntoTheOpenGpx()
        {
            var gpx = OpenGpx();
            // Each fix line holds latitude, longitude, altitude and UTC time.
            await ConnectAsync("52.0 -1.0 100 2021-06-01T10:00:00Z");
            Assert.Equal(100, _gps.Location.Altitude);

            await _gps.StartTracklogAsync();
            File.AppendAllText(_fixes, "52.01 -1.0 110 2021-06-01T10:01:00Z\n52.02 -1.0 120 2021-06-01T10:02:00Z\n");
            // Three points: the fix the tracklog started on and the two appended after it.
            await Waiting.For(() => _gps.TracklogTrkseg.TrackPoints.Count == 3);
            await _gps.StopTracklogAsync();

            Assert.False(_gps.TracklogRecording);
            // The file already had one track, so the tracklog is the second.
            Assert.Equal(2, gpx.Tracks.Count);
            var saved = GPX.LoadFile(gpx.FileName).Tracks.Last().trkseg.Single().TrackPoints;
            Assert.Equal(new[] { 52.0, 52.01, 52.02 }, saved.Select(x => x.lat));
            Assert.Equal(new[] { 100m, 110m, 120m }, saved.Select(x => x.ele));
            // The time is read back as the file stores it, so it is turned to UTC before the
            // comparison.
            Assert.Equal(new DateTime(2021, 6, 1, 10, 2, 0), saved.Last().time.ToUniversalTime());
        }

        /// <summary>
        /// The stats show the tracklog's length over its points (0.01 degrees of latitude, 1.11 km,
        /// a leg) and its ascent.
        /// </summary>
        [Fact]
        public async Task FixesGiveTheStatsTheirDistanceAndAscent()
        {
            OpenGpx();
            var geolocation = await ConnectThroughTheProgramAsync("52.0 -1.0 100 2021-06-01T10:00:00Z");
            await geolocation.TracklogAsync(GeolocationViewModel.TracklogStart);
            File.AppendAllText(_fixes, "52.01 -1.0 110 2021-06-01T10:01:00Z\n52.02 -1.0 130 2021-06-01T10:02:00Z\n");
            // Two legs make 2.22 km, and the ascent adds the rises, 10 m and then 20 m.
            await Waiting.For(() => App.GPSConnectionService.TracklogTrkseg.TrackPoints.Count == 3);

            var stats = StatsViewModel.SharedVM;
            Assert.Equal("2.22 km", stats.Distance);
            Assert.Equal("30 m", stats.Ascent);
        }

        /// <summary>
        /// Resuming carries on in a new segment from where the person is, so what lay between is
        /// a gap in the saved track.
        /// </summary>
        [Fact]
        public async Task PauseLeavesAGapInTheTracklog()
        {
            var gpx = OpenGpx();
            // A fix may leave out altitude and time.
            var geolocation = await ConnectThroughTheProgramAsync("52.0 -1.0");
            var gps = App.GPSConnectionService;
            await geolocation.TracklogAsync(GeolocationViewModel.TracklogStart);
            // While recording, the menu offers stop and pause.
            Assert.Equal(new[] { GeolocationViewModel.TracklogStop, GeolocationViewModel.TracklogPause }, geolocation.TracklogMenuItems);

            // The 53.0 fix arrives while recording is paused.
            await geolocation.TracklogAsync(GeolocationViewModel.TracklogPause);
            File.AppendAllText(_fixes, "53.0 -1.0\n");
            await Waiting.For(() => gps.Location.Latitude == 53.0);
            // Resuming starts a new segment at the current fix, 53.0.
            await geolocation.TracklogAsync(GeolocationViewModel.TracklogResume);
            File.AppendAllText(_fixes, "54.0 -1.0\n");
            // The new segment then holds 53.0 and 54.0.
            await Waiting.For(() => gps.TracklogTrkseg.TrackPoints.Count == 2);
            await geolocation.TracklogAsync(GeolocationViewModel.TracklogStop);

            var segments = GPX.LoadFile(gpx.FileName).Tracks.Last().trkseg;
            Assert.Equal(new[] { new[] { 52.0 }, new[] { 53.0, 54.0 } }, segments.Select(x => x.TrackPoints.Select(p => p.lat).ToArray()));
        }

        /// <summary>
        /// Without a positions file the GPS button and the tracklog's start say there is no
        /// device, and the open GPX gets no track.
        /// </summary>
        [Fact]
        public void NoDeviceGivesTheMessageAndRecordsNothing()
        {
            // The program's own data folder in this home, where the GPX manager finds walk.gpx.
            string appData = Path.Combine(_home, "Library", "Application Support", "OMN3");
            string walk = Path.Combine(Directory.CreateDirectory(Path.Combine(appData, "GPX")).FullName, "walk.gpx");
            File.WriteAllText(walk, "<gpx version=\"1.1\" creator=\"hand\" xmlns=\"http://www.topografix.com/GPX/1/1\"><wpt lat=\"52\" lon=\"-1\" /></gpx>");

            // The script opens the file, tries the GPS button, then starts a tracklog from its
            // menu; OK dismisses each refusal's message.
            var (output, _) = ProgramRunner.Run(_home, "gpxManager:\npick listView 0\ntap btnOpen\nclose\ntap GpsButton\nOK\n" +
                $"tap TracklogTapped\n{GeolocationViewModel.TracklogStart}\nOK\nshow\nquit:\n");

            // The no-device message appears twice, once for the button and once for the tracklog.
            Assert.Equal(2, Regex.Matches(output, AppResources.GPS_NoDevice).Count);
            Assert.Contains("ImageButton GpsButton gpsoff", output);
            Assert.DoesNotContain("<trk", File.ReadAllText(walk));
            // No GPS log file is made when nothing connects.
            Assert.False(File.Exists(Path.Combine(appData, "gps-log.txt")));
        }
    }
}
