/*
 * Tests the GPX editor on one sample file that holds a waypoint, two routes and a three-point
 * track, written into the GPX folder of a temporary home. One test drives the tree view model
 * directly and waits for the save to finish. The others script the program runner, opening the
 * file from the GPX manager before moving to the editor. GPXManager's open files and waypoints are
 * static, so the constructor clears them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ALVATIA.Map;
using OMN3.ViewModels;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// The GPX editor: its tree, grid and statistics over the loaded GPX files, and the job as a
    /// person does it, in a home folder of the test's own.
    /// </summary>
    public class GpxEditorTests : IDisposable
    {
        /// <summary>
        /// In the editor's tree, Ford is row 3 and Hill is row 4, as the scripts pick them; the
        /// track climbs 50 m and then drops 20 m.
        /// </summary>
        private const string Sample = @"<gpx version=""1.1"" creator=""test"" xmlns=""http://www.topografix.com/GPX/1/1"">
  <wpt lat=""52.0"" lon=""-1.0""><ele>120</ele><name>Summit</name></wpt>
  <rte><name>Road</name><rtept lat=""52.0"" lon=""-1.0"" /><rtept lat=""52.0"" lon=""-0.9"" /></rte>
  <rte><name>Ford</name><rtept lat=""51.9"" lon=""-1.0"" /><rtept lat=""51.9"" lon=""-0.9"" /></rte>
  <trk><name>Hill</name><trkseg>
    <trkpt lat=""52.0"" lon=""-1.0""><ele>100</ele><time>2021-06-01T10:00:00Z</time></trkpt>
    <trkpt lat=""52.01"" lon=""-1.0""><ele>150</ele><time>2021-06-01T10:10:00Z</time></trkpt>
    <trkpt lat=""52.02"" lon=""-1.0""><ele>130</ele><time>2021-06-01T10:20:00Z</time></trkpt>
  </trkseg></trk>
</gpx>";

        private readonly string _home = Path.Combine(Path.GetTempPath(), "omn3-ge-" + Guid.NewGuid().ToString("N"));
        private string Gallery => Path.Combine(_home, "Library", "Application Support", "OMN3", "GPX");

        public GpxEditorTests()
        {
            // HOME points here before Forms starts, so the program uses this home's GPX folder.
            Environment.SetEnvironmentVariable("HOME", _home);
            Directory.CreateDirectory(Gallery);
            Forms.Init();
            GPXManager.GPXS.Clear();
            GPXManager.Waypoints.Clear();
        }

        public void Dispose()
        {
            Directory.Delete(_home, true);
        }

        private GPX Open()
        {
            string file = Path.Combine(Gallery, "walk.gpx");
            File.WriteAllText(file, Sample);
            return GPXManager.OpenFile(file);
        }

        [Fact]
        public async Task RenameThroughTheTreeSavesToTheFile()
        {
            var gpx = Open();
            // The tree view model is built on its own, on a fresh DEViewModel.
            var tree = new GETreeViewModel(new DEViewModel());
            var road = gpx.Routes[0];

            tree.Select(road);
            road.name = "Byway";
            tree.Rename();
            // The save runs in the background, and IsDirty turning false shows that it has
            // finished.
            await Waiting.For(() => !gpx.IsDirty);

            Assert.Equal("Byway", GPX.LoadFile(gpx.FileName).Routes[0].name);
        }

        [Fact]
        public void EditorEditsReversesDeletesAndSavesTheOpenGpx()
        {
            string file = Path.Combine(Gallery, "walk.gpx");
            File.WriteAllText(file, Sample);
            // The editor's map needs a map type in the application data folder, which is the GPX
            // folder's parent.
            MapViewTests.AddMapType(Path.GetDirectoryName(Gallery), 8, "Plains", SKColors.Blue, SKColors.Yellow);

            // The script renames the first grid row to Cairn, reverses Hill, deletes Ford after
            // confirming, and then saves.
            var (output, _) = ProgramRunner.Run(_home,
                "gpxManager:\npick listView 0\ntap btnOpen\nclose\ngpxEditor:\nshow\npick DataGrid 0\ntap btnEdit\n" +
                "type EntryName Cairn\nclose\ntap AcceptButton\npick treeView 4\ntap btnReverse\npick treeView 3\n" +
                "tap btnDelete\nOK\ntap btnSave\nshow\nquit:\n");

            Assert.Contains("[4]   Hill", output);
            // A waypoint row shows the name, latitude and longitude to five decimals, and
            // elevation.
            Assert.Contains("[0] Summit 52.00000 -1.00000 120 m", output);
            Assert.Contains("52.00000, -1.00000", output);
            Assert.DoesNotContain("error:", output);
            var saved = GPX.LoadFile(file);
            Assert.Equal("Cairn", saved.Waypoints[0].name);
            Assert.Equal(new[] { "Road" }, saved.Routes.Select(x => x.name));
            // After the reverse, the track starts at what was its last point.
            Assert.Equal(52.02, saved.Tracks[0].trkseg[0].TrackPoints[0].lat);
        }

        [Fact]
        public void DeletedTrackTakesItsPointsOutOfTheGrid()
        {
            File.WriteAllText(Path.Combine(Gallery, "walk.gpx"), Sample);

            var (output, _) = ProgramRunner.Run(_home,
                "gpxManager:\npick listView 0\ntap btnOpen\nclose\ngpxEditor:\npick treeView 4\ntap btnDelete\nOK\nshow\nquit:\n");

            // A deleted track stays in the tree, marked as deleted.
            Assert.Contains("[4]   Hill (deleted)", output);
            // With Hill's points gone from the grid, row 4 is Ford's second point.
            Assert.Contains("[4]  51.90000 -0.90000", output);
            Assert.DoesNotContain("52.02000 -1.00000 130 m", output);
        }

        [Fact]
        public void SaveAsWithNoGpxSelectedSavesTheFirstOpenOne()
        {
            File.WriteAllText(Path.Combine(Gallery, "walk.gpx"), Sample.Replace(@"<rtept lat=""52.0"" lon=""-0.9"" />", ""));
            string folder = Directory.CreateDirectory(Path.Combine(_home, "saved")).FullName;

            // Nothing in the tree is selected when Save As is tapped, and the folder is typed when
            // the program asks for it.
            ProgramRunner.Run(_home,
                $"gpxManager:\npick listView 0\ntap btnOpen\nclose\ngpxEditor:\npick DataGrid 0\ntap AcceptButton\ntap btnSaveAs\n{folder}\nquit:\n");

            // Save As writes the file under its own name in the chosen folder, with both routes.
            Assert.Equal(new[] { "Road", "Ford" }, GPX.LoadFile(Path.Combine(folder, "walk.gpx")).Routes.Select(x => x.name));
        }
    }
}
