/*
 * Drives the GPX manager through the scripted program runner in a temporary home. It covers
 * importing a file, opening it onto the map, exporting, making folders and files, renaming,
 * deleting, and refusing files that aren't GPX. The map tests add a map type with two tile
 * colours, so MarkedPixels can tell a drawn waypoint from bare tiles in the painted images the
 * runner reports. Results are read from the runner's output and from the GPX folder on disk.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SkiaSharp;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// The GPX manager's window as a person uses it, in a home folder of the test's own.
    /// </summary>
    public class GpxManagerTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "omn3-gm-" + Guid.NewGuid().ToString("N"));
        private string AppData => Path.Combine(_home, "Library", "Application Support", "OMN3");
        private string Gallery => Path.Combine(AppData, "GPX");

        public GpxManagerTests()
        {
            Directory.CreateDirectory(AppData);
        }

        public void Dispose()
        {
            Directory.Delete(_home, true);
        }

        /// <summary>
        /// The pixels round the middle of each map painted that are of neither tile colour.
        /// </summary>
        private static int[] MarkedPixels(string output) => Regex.Matches(output, @"canvasView painted: (\S+)").Select(m =>
        {
            // Each "canvasView painted" line names an image file; at its centre, a 30 by 30 pixel
            // square is checked for pixels of none of the four listed colours.
            using var bitmap = SKBitmap.Decode(m.Groups[1].Value);
            var tiles = new[] { SKColors.Blue, SKColors.Yellow, new SKColor(0, 0, 85), new SKColor(85, 85, 0) };
            int marked = 0;
            // x and y run from 15 below the centre to 14 above it.
            for (int x = bitmap.Width / 2 - 15; x < bitmap.Width / 2 + 15; x++)
                for (int y = bitmap.Height / 2 - 15; y < bitmap.Height / 2 + 15; y++)
                    if (!tiles.Contains(bitmap.GetPixel(x, y)))
                        marked++;
            return marked;
        }).ToArray();

        [Fact]
        public void ImportedFileOpensOntoTheMapAndExportsWithItsWaypoints()
        {
            MapViewTests.AddMapType(AppData, 8, "Plains", SKColors.Blue, SKColors.Yellow);
            var walk = Path.Combine(_home, "walk.gpx");
            File.WriteAllText(walk, "<gpx version=\"1.1\" creator=\"hand\" xmlns=\"http://www.topografix.com/GPX/1/1\">" +
                $"<wpt lat=\"{MapViewTests.Latitude}\" lon=\"{MapViewTests.Longitude}\"><name>Stile</name></wpt></gpx>");
            var exported = Directory.CreateDirectory(Path.Combine(_home, "out")).FullName;

            // The first show paints the map before any file is open and the second paints it after
            // walk is opened, so their marked counts are compared.
            var (output, _) = ProgramRunner.Run(_home,
                $"show\ngpxManager:\ntap btnImport\n{walk}\npick listView 0\ntap btnOpen\nshow\ntap btnExport\n{exported}\nquit:\n");

            Assert.Contains("[0] walk (on map)", output);
            var marked = MarkedPixels(output);
            // Before the file opens, the centre of the map shows only tiles.
            Assert.Equal(0, marked[0]);
            Assert.True(marked[1] > 0, "the waypoint is not drawn");
            // Importing copies the file into the GPX folder.
            Assert.True(File.Exists(Path.Combine(Gallery, "walk.gpx")));
            Assert.Contains("<name>Stile</name>", File.ReadAllText(Path.Combine(exported, "walk.gpx")));
        }

        [Fact]
        public void OpeningAFileWithNoPointsLeavesTheMapWhereItWas()
        {
            MapViewTests.AddMapType(AppData, 8, "Plains", SKColors.Blue, SKColors.Yellow);

            // The new GPX named Trip has no points, so opening it gives the map nothing to fit.
            var (output, _) = ProgramRunner.Run(_home, "show\ngpxManager:\ntap btnNewGPX\nTrip\npick listView 0\ntap btnOpen\nshow\nquit:\n");

            Assert.Contains("[0] Trip (on map)", output);
            // The same centre and level show both before and after the file is opened.
            Assert.Equal(2, Regex.Matches(output, "Label \"51.50000, -1.50000\"\\s+Label \"Level 10\"").Count);
        }

        [Fact]
        public void OpeningAFileWithinOneDegreeZoomsToFitIt()
        {
            MapViewTests.AddMapType(AppData, 8, "Plains", SKColors.Blue, SKColors.Yellow);
            var walk = Path.Combine(_home, "walk.gpx");
            // Two waypoints 0.15 degrees of latitude apart.
            File.WriteAllText(walk, "<gpx version=\"1.1\" creator=\"hand\" xmlns=\"http://www.topografix.com/GPX/1/1\">" +
                "<wpt lat=\"51.45\" lon=\"-1.5\"><name>Stile</name></wpt><wpt lat=\"51.6\" lon=\"-1.5\"><name>Gate</name></wpt></gpx>");

            var (output, _) = ProgramRunner.Run(_home, $"gpxManager:\ntap btnImport\n{walk}\npick listView 0\ntap btnOpen\nclose\nshow\nquit:\n");

            Assert.Contains("Level 10", output);
        }

        [Fact]
        public void RenameAndDeleteChangeTheFolderOnDisk()
        {
            // The script makes folder Walks at row 0 and two files in it, then renames the file at
            // row 1 to Ridgeway and deletes the one at row 2 after confirming.
            var (output, _) = ProgramRunner.Run(_home,
                "gpxManager:\ntap btnNewFolder\nWalks\npick listView 0\ntap btnNewGPX\nDay1\ntap btnNewGPX\nDay2\n" +
                "pick listView 1\ntap btnRename\nRidgeway\npick listView 2\ntap btnDelete\nOK\nshow\nquit:\n");

            Assert.Contains("[1]   Ridgeway", output);
            // Only the renamed file is left in the folder on disk.
            Assert.Equal(new[] { "Ridgeway.gpx" }, Directory.GetFiles(Path.Combine(Gallery, "Walks")).Select(Path.GetFileName));
        }

        /// <summary>
        /// A .gpx name holding plain text is refused too, so the check reads the content and not
        /// only the extension.
        /// </summary>
        [Theory]
        [InlineData("notes.txt")]
        [InlineData("notes.gpx")]
        public void FileThatIsNotGpxIsRefused(string name)
        {
            var notes = Path.Combine(_home, name);
            File.WriteAllText(notes, "Bridge closed at the ford");

            var (output, exitCode) = ProgramRunner.Run(_home, $"gpxManager:\ntap btnImport\n{notes}\nOK\nshow\nquit:\n");

            Assert.Contains("That file cannot be read as GPX.", output);
            // A refusal is a message, not a crash: the run ends with exit code 0.
            Assert.Equal(0, exitCode);
            Assert.DoesNotContain("[0]", output);
            // Nothing is copied into the GPX folder.
            Assert.Empty(Directory.GetFileSystemEntries(Gallery));
        }
    }
}
