using System;
using System.IO;
using System.Linq;
using System.Threading;
using ALVATIA.Map;
using OMN3.UI;
using OMN3.ViewModels;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// The GPX editor: its tree, grid and statistics over the loaded GPX files, and the job as a
    /// person does it, in a home folder of the test's own.
    /// </summary>
    public class GpxEditorTests : IDisposable
    {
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
        public void RenameThroughTheTreeSavesToTheFile()
        {
            var gpx = Open();
            var tree = new GETreeViewModel(new DEViewModel());
            var road = gpx.Routes[0];

            tree.Select(road);
            road.name = "Byway";
            tree.Rename();
            for (int i = 0; i < 100 && gpx.IsDirty; i++)
            {
                Thread.Sleep(50);
                MainThreadQueue.RunPending();
            }

            Assert.Equal("Byway", GPX.LoadFile(gpx.FileName).Routes[0].name);
        }

        [Fact]
        public void DeletingTheSelectedItemRemovesItFromTheGridAndTheGpx()
        {
            var gpx = Open();
            var grid = new GEGridViewModel { PageSize = 100 };
            grid.Reset();
            var deViewModel = new DEViewModel();
            var tree = new GETreeViewModel(deViewModel);
            var ford = gpx.Routes[1];
            var fordPoints = ford.RoutePoints.ToList();
            Assert.Equal(8, grid.Items.Count);

            tree.Select(ford);
            tree.Delete();
            deViewModel.Save();

            Assert.Equal(6, grid.Items.Count);
            Assert.DoesNotContain(grid.Items, x => fordPoints.Contains(x));
            Assert.Equal(new[] { "Road" }, gpx.Routes.Select(x => x.name));
            Assert.Equal(new[] { "Road" }, GPX.LoadFile(gpx.FileName).Routes.Select(x => x.name));
            Assert.DoesNotContain("  Ford", tree.Items.Select(x => x.ToString()));
        }

        /// <summary>
        /// Hill climbs 50 m and falls 20 m over two legs of 0.01 degrees of latitude each, in 20
        /// minutes; turned round, it climbs 20 m and falls 50 m in the same time.
        /// </summary>
        [Fact]
        public void StatisticsShownForATrackMatchItsPoints()
        {
            var gpx = Open();
            var panel = new GEEditorInfoPanel();
            var tree = new GETreeViewModel(new DEViewModel());
            string Shown(string name) => panel.FindByName<Label>(name).Text;

            tree.Select(gpx.Tracks[0]);
            Assert.Equal(new[] { "Hill", "2.22 km", "50 m", "20 m", "100 m", "150 m", "3", "0:20" },
                new[] { "lblName", "lblDistance", "lblAscent", "lblDescent", "lblMinHeight", "lblMaxHeight", "lblPoints", "lblTime" }.Select(Shown));

            tree.Reverse();
            Assert.Equal(new[] { "20 m", "50 m", "0:20" }, new[] { "lblAscent", "lblDescent", "lblTime" }.Select(Shown));
            Assert.Equal(52.02, GPX.LoadFile(gpx.FileName).Tracks[0].trkseg[0].TrackPoints[0].lat);
        }

        [Fact]
        public void EditorEditsReversesDeletesAndSavesTheOpenGpx()
        {
            string file = Path.Combine(Gallery, "walk.gpx");
            File.WriteAllText(file, Sample);
            MapViewTests.AddMapType(Path.GetDirectoryName(Gallery), 8, "Plains", SKColors.Blue, SKColors.Yellow);

            var (output, _) = ProgramRunner.Run(_home,
                "gpxManager:\npick listView 0\ntap btnOpen\nclose\ngpxEditor:\nshow\npick DataGrid 0\ntap btnEdit\n" +
                "type EntryName Cairn\nclose\ntap AcceptButton\npick treeView 4\ntap btnReverse\npick treeView 3\n" +
                "tap btnDelete\nOK\ntap btnSave\nshow\nquit:\n");

            Assert.Contains("[4]   Hill", output);
            Assert.Contains("[0] Summit 52.00000 -1.00000 120 m", output);
            Assert.Contains("52.00000, -1.00000", output);
            Assert.DoesNotContain("error:", output);
            var saved = GPX.LoadFile(file);
            Assert.Equal("Cairn", saved.Waypoints[0].name);
            Assert.Equal(new[] { "Road" }, saved.Routes.Select(x => x.name));
            Assert.Equal(52.02, saved.Tracks[0].trkseg[0].TrackPoints[0].lat);
        }
    }
}
