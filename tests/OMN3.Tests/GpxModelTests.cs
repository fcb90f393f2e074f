/*
 * Exercise the GPX model and the static GPXManager on one sample document written into a temporary
 * folder for each test. Load writes the sample under a new name, parses it with GPX.LoadFile and
 * adds the result to GPXManager.GPXS. Files loaded under different names therefore hold identical
 * content and are told apart only by Ids. GPXManager keeps its lists in static state, so the
 * constructor clears them before each test, and Dispose removes the folder. The selection tests
 * call MainThreadQueue.RunPending before they check IsSelected.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ALVATIA.Map;
using OMN2Core;
using OMN2Core.GPX;
using OMN3.Map;
using TelreTra.OGrids;
using TelreTra.Utils;
using Xamarin.Forms.Platform.MacOS;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// The GPX document model and GPXManager, whose loaded files are shared, so these run one at a time.
    /// </summary>
    public class GpxModelTests : IDisposable
    {
        /// <summary>
        /// One waypoint has elevation, time, symbol and an extension element from a second
        /// namespace. One route has two points, 0.1° of longitude apart, without elevation or time.
        /// One track has a single segment that climbs from 100 m to 150 m and falls to 130 m in
        /// ten-minute steps. The waypoint, the first route point and the first track point all lie
        /// at 52.0, -1.0.
        /// </summary>
        private const string Sample = @"<?xml version=""1.0"" encoding=""utf-8""?>
<gpx version=""1.1"" creator=""test"" xmlns=""http://www.topografix.com/GPX/1/1"" xmlns:x=""urn:test"">
  <metadata>
    <name>Walks</name>
    <desc>Two walks</desc>
    <author><name>Ann</name><email id=""ann"" domain=""example.org"" /></author>
    <time>2021-06-01T08:00:00Z</time>
  </metadata>
  <wpt lat=""52.0"" lon=""-1.0"">
    <ele>120.5</ele>
    <time>2021-06-01T09:00:00Z</time>
    <name>Summit</name>
    <sym>Flag</sym>
    <extensions><x:colour>red</x:colour></extensions>
  </wpt>
  <rte>
    <name>Road</name>
    <rtept lat=""52.0"" lon=""-1.0"" />
    <rtept lat=""52.0"" lon=""-0.9"" />
  </rte>
  <trk>
    <name>Hill</name>
    <trkseg>
      <trkpt lat=""52.0"" lon=""-1.0""><ele>100</ele><time>2021-06-01T10:00:00Z</time></trkpt>
      <trkpt lat=""52.01"" lon=""-1.0""><ele>150</ele><time>2021-06-01T10:10:00Z</time></trkpt>
      <trkpt lat=""52.02"" lon=""-1.0""><ele>130</ele><time>2021-06-01T10:20:00Z</time></trkpt>
    </trkseg>
  </trk>
</gpx>";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder; the "N"
        /// format gives the Guid as hex digits without dashes.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "omn3-gpx-" + Guid.NewGuid().ToString("N"));

        public GpxModelTests()
        {
            // The two lists are static in GPXManager and would otherwise still hold files and
            // waypoints from an earlier test.
            Xamarin.Forms.Forms.Init();
            Directory.CreateDirectory(_folder);
            GPXManager.GPXS.Clear();
            GPXManager.Waypoints.Clear();
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// aShow is applied before the file joins GPXManager.GPXS; only the map-selection test
        /// passes true.
        /// </summary>
        private GPX Load(string aName, bool aShow = false)
        {
            string file = Path.Combine(_folder, aName + ".gpx");
            File.WriteAllText(file, Sample);
            var gpx = GPX.LoadFile(file);
            gpx.ShowOnMap = aShow;
            GPXManager.GPXS.Add(gpx);
            return gpx;
        }

        [Fact]
        public void GpxFileLoadsAndSavesBack()
        {
            // SaveFile(false) writes back over the loaded file, and the second LoadFile parses
            // that written text, so the loop checks both the parsed model and the round trip.
            var gpx = Load("walks");
            gpx.SaveFile(false);
            string saved = File.ReadAllText(gpx.FileName);
            var again = GPX.LoadFile(gpx.FileName);

            foreach (var g in new[] { gpx, again })
            {
                Assert.Equal("1.1", g.version);
                Assert.Equal("Walks", g.metadata.name);
                Assert.Equal("Two walks", g.metadata.desc);
                Assert.Equal("Ann", g.metadata.author.name);
                Assert.Equal("example.org", g.metadata.author.email.domain);
                // Times are compared after ToUniversalTime, so a value parsed into local time
                // still matches the Z timestamp in the sample.
                Assert.Equal(new DateTime(2021, 6, 1, 8, 0, 0, DateTimeKind.Utc), g.metadata.time.ToUniversalTime());
                var summit = Assert.Single(g.Waypoints);
                Assert.Equal("Summit", summit.name);
                Assert.Equal(120.5m, summit.ele);
                Assert.Equal("Flag", summit.sym);
                Assert.Equal(new DateTime(2021, 6, 1, 9, 0, 0, DateTimeKind.Utc), summit.time.ToUniversalTime());
                // x:colour is not a GPX element, so it is kept as one raw node in extensions.Any
                // whose text is red.
                Assert.Equal("red", Assert.Single(summit.extensions.Any).InnerText);
                var road = Assert.Single(g.Routes);
                Assert.Equal("Road", road.name);
                Assert.Equal(2, road.RoutePoints.Count);
                var hill = Assert.Single(g.Tracks);
                Assert.Equal("Hill", hill.name);
                Assert.Equal(3, Assert.Single(hill.trkseg).TrackPoints.Count);
                Assert.Equal("2", g.RoutePointCount);
                Assert.Equal("3", g.TrackPointCount);
            }
            // Elements absent from the input, such as magvar, must not be written out, and the
            // route block, cut from <rte up to </rte>, must gain no ele or time for points that
            // had none.
            Assert.DoesNotContain("magvar", saved);
            string route = saved.Substring(saved.IndexOf("<rte"), saved.IndexOf("</rte>") - saved.IndexOf("<rte"));
            Assert.DoesNotContain("<ele>", route);
            Assert.DoesNotContain("<time>", route);
        }

        [Fact]
        public void NewTracksAndSegmentsCountNoPointsAndTakeStyles()
        {
            // A new track has no segments, yet its count reads "0" and the style setters must
            // accept it; the same holds once it has one empty segment.
            var track = new Track();
            Assert.Equal("0", track.TrackPointsCount);
            track.SetWpStyle("Cairn");
            track.SetLineStyle("Ridge");

            track.trkseg = new DirtyCollection<trkseg> { new trkseg() };
            Assert.Equal("0", track.TrackPointsCount);
            Assert.Equal("0", track.trkseg[0].TrackPointsCount);
            track.trkseg[0].SetWpStyle("Cairn");
            track.trkseg[0].SetLineStyle("Ridge");
        }

        [Fact]
        public void NewRouteTakesItsFirstPoint()
        {
            var route = new Route();

            // The point is built with null as its first argument; adding it to a route that has no
            // points must leave exactly one.
            route.AddWaypoint(new Waypoint(null, "Flag", 52.0, -1.0));

            Assert.Single(route.RoutePoints);
        }

        [Fact]
        public void LoadedSegmentIsDirtyWhenADirtyPointIsAdded()
        {
            var segment = Load("dirty").Tracks[0].trkseg[0];
            // A segment is clean straight after loading; adding a newly built point to its
            // TrackPoints must mark it dirty.
            Assert.False(segment.IsDirty);

            segment.TrackPoints.Add(new Waypoint(segment.TrackPoints, "Flag", 52.03, -1.0));

            Assert.True(segment.IsDirty);
        }

        [Fact]
        public void AdjustedTimesAreSetOnPointsWithoutExtensions()
        {
            var gpx = Load("times");

            // A track point without extensions takes its recorded time unchanged, while the
            // waypoint, which has extensions, stays flagged as not adjusted.
            gpx.SetAdjustedTimes();

            var point = gpx.Tracks[0].trkseg[0].TrackPoints[0];
            Assert.Equal(point.time, point.AdjustedTime);
            Assert.False(gpx.Waypoints[0].extensions.TimeAdjusted);
        }

        [Fact]
        public async Task TrackStatisticsGiveDistanceAscentAndDescent()
        {
            var hill = Load("hill").Tracks[0];

            await hill.CalculateStats();

            // Each step moves 0.01° north, about 1111.95 m, so the two steps total about 2223.9 m
            // within 0.5 m. Elevations 100, 150, 130 give 50 m up and 20 m down, min 100 and max
            // 150. The times 10:00 to 10:20 give 20 minutes.
            Assert.Equal(2 * 1111.95, hill._distance.Value, 0.5);
            Assert.Equal(50, hill._ascent);
            Assert.Equal(20, hill._descent);
            Assert.Equal(100, hill._minHeight);
            Assert.Equal(150, hill._maxHeight);
            Assert.Equal(TimeSpan.FromMinutes(20), hill._estimatedTime);
            // 2223.9 m is shown in kilometres to two places, 2.22 km; the ascent is shown in whole
            // metres.
            Assert.Equal("2.22 km", hill.DistanceFormatted);
            Assert.Equal("50 m", hill.AscentFormatted);
        }

        [Fact]
        public void GpxManagerSelectsRemovesMovesAndReverses()
        {
            // a and b hold identical content, so their items differ only by Id; summit is file a's
            // waypoint.
            var a = Load("a");
            var b = Load("b");
            var summit = a.Waypoints[0];

            GPXManager.SelectItemById(a.Id);
            MainThreadQueue.RunPending();
            Assert.True(a.IsSelected);
            Assert.False(b.IsSelected);

            // Selecting a waypoint clears the selection of file a.
            GPXManager.SelectItemById(summit.Id);
            MainThreadQueue.RunPending();
            Assert.False(a.IsSelected);
            Assert.True(summit.IsSelected);

            var roadOfB = b.Routes[0];
            // Removing b's route marks it deleted and takes its points out of
            // GPXManager.Waypoints.
            GPXManager.RemoveRoute(roadOfB.Id);
            Assert.True(roadOfB.IsDeleted);
            Assert.DoesNotContain(GPXManager.Waypoints, x => roadOfB.RoutePoints.Contains(x));

            var roadOfA = a.Routes[0];
            GPXManager.MoveRoute(roadOfA.Id, b.Id, false);
            Assert.Empty(a.Routes);
            Assert.Contains(roadOfA, b.Routes);

            var hillOfA = a.Tracks[0];
            // With true, file a leaves GPXManager.GPXS once its track has moved, although it still
            // holds its waypoint.
            GPXManager.MoveTrack(hillOfA.Id, b.Id, true);
            Assert.Contains(hillOfA, b.Tracks);
            Assert.DoesNotContain(a, GPXManager.GPXS);

            // Reverse runs with only b selected.
            GPXManager.UnSelectAll();
            b.IsSelected = true;
            var first = b.Tracks[0].trkseg[0].TrackPoints.First();
            GPXManager.Reverse();
            // The old first point object is now last, and the new first point is the old last one
            // at latitude 52.02. Reloading b's file shows the same order, so Reverse also saves
            // the file.
            Assert.Same(first, b.Tracks[0].trkseg[0].TrackPoints.Last());
            Assert.Equal(52.02, b.Tracks[0].trkseg[0].TrackPoints.First().lat);
            Assert.Equal(52.02, GPX.LoadFile(b.FileName).Tracks[0].trkseg[0].TrackPoints[0].lat);
        }

        [Fact]
        public void MoveTrackSegMovesOneSegmentIntoAnotherTrack()
        {
            string file = Path.Combine(_folder, "two.gpx");
            // Sample has one </trk>, so the replace appends exactly one more track, Dale, with one
            // segment of a single point.
            File.WriteAllText(file, Sample.Replace("</trk>", @"</trk><trk><name>Dale</name><trkseg><trkpt lat=""52.1"" lon=""-1.1"" /></trkseg></trk>"));
            var gpx = GPX.LoadFile(file);
            GPXManager.GPXS.Add(gpx);
            var hill = gpx.Tracks[0];
            var dale = gpx.Tracks[1];
            var segment = hill.trkseg[0];

            // Hill's only segment is appended after Dale's own segment; Hill is left empty and
            // deleted, and the file stays registered.
            GPXManager.MoveTrackSeg(segment.Id, dale.Id, true);

            Assert.Contains(gpx, GPXManager.GPXS);
            Assert.Equal(2, dale.trkseg.Count);
            Assert.Same(segment, dale.trkseg[1]);
            Assert.Empty(hill.trkseg);
            Assert.True(hill.IsDeleted);
        }

        [Fact]
        public void MoveTrackMovesASegmentIntoTheMergedTrack()
        {
            var a = Load("a");
            var b = Load("b");
            var c = Load("c");
            // a's track first joins b; the second MoveTrack is then given a segment Id rather than
            // a track Id.
            GPXManager.MoveTrack(a.Tracks[0].Id, b.Id, true);
            var hillOfC = c.Tracks[0];
            var segment = hillOfC.trkseg[0];

            GPXManager.MoveTrack(segment.Id, b.Id, true);

            // The segment must land in one of b's tracks, and the track it left, now empty, is
            // marked deleted.
            Assert.Contains(segment, b.Tracks.SelectMany(x => x.trkseg));
            Assert.Empty(hillOfC.trkseg);
            Assert.True(hillOfC.IsDeleted);
        }

        [Fact]
        public async Task GpxSelectionFindsWaypointAndRouteNearAPoint()
        {
            Load("near", true);
            var mapRect = new MapRect();
            // onRoad lies halfway between the two route points on latitude 52, and far lies
            // nowhere near the sample.
            var summit = mapRect.ToMapPoint(52.0, -1.0);
            var onRoad = mapRect.ToMapPoint(52.0, -0.95);
            var far = mapRect.ToMapPoint(10, 40);

            // A point 1 unit right of the waypoint counts as above it, and the far point does not.
            Assert.True(await GPXSelection.AboveWaypoint(mapRect, new OPoint((float)summit.X + 1, (float)summit.Y, 0, 1)));
            Assert.NotNull(R.aRouteHighlight);
            Assert.False(await GPXSelection.AboveWaypoint(mapRect, new OPoint((float)far.X, (float)far.Y, 0, 1)));

            // Half a unit off the route line, with the last argument 1, counts as on the arc; the
            // far point does not.
            Assert.True(await GPXSelection.AboveArc(mapRect, new OPoint((float)onRoad.X, (float)onRoad.Y + 0.5f, 0, 1), 1));
            Assert.False(await GPXSelection.AboveArc(mapRect, new OPoint((float)far.X, (float)far.Y, 0, 1), 1));
        }
    }
}
