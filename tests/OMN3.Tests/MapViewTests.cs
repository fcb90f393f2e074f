/*
 * Builds map types for the tests in a temporary home folder: a row in omn3.db3 and a tile store of
 * single-colour PNG tiles around one place at levels 10 and 11. The tests then run the program
 * with scripted commands through ProgramRunner and read its output. Shown pairs each painted map
 * file with the level label printed for the same show, then samples the place's tile to tell which
 * map type and level was drawn. Each test instance gets its own folder, made in the constructor
 * and deleted in Dispose. Latitude, Longitude, Png and AddMapType are also used by the print and
 * styles tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ALVATIA.Grids.GPs;
using OMN3.macOS.Map;
using OMN3.Map;
using omn3Functions.Shared.Map;
using SkiaSharp;
using SQLite;
using TelreTra.DataObject;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// The home page's map and note as a person uses them, on tile stores and map types of the
    /// test's own in a home folder of its own.
    /// </summary>
    public class MapViewTests : IDisposable
    {
        /// <summary>
        /// The place every tile block is built around and every painted image is sampled at.
        /// </summary>
        internal const double Latitude = 51.5, Longitude = -1.5;
        /// <summary>
        /// The Guid in "N" form makes the folder unique to this instance, so tests running side by
        /// side never share tiles or databases.
        /// </summary>
        private readonly string _home = Path.Combine(Path.GetTempPath(), "omn3-map-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The tests write map data under this path, inside the folder they pass to the program as
        /// HOME.
        /// </summary>
        private string AppData => Path.Combine(_home, "Library", "Application Support", "OMN3");

        public MapViewTests()
        {
            Directory.CreateDirectory(AppData);
        }

        public void Dispose()
        {
            // The recursive delete removes everything the test wrote under its home, including
            // nested tile folders.
            Directory.Delete(_home, true);
        }

        /// <summary>
        /// A 256 by 256 image filled with one colour, the tile size that the divisions by 256 below
        /// assume.
        /// </summary>
        internal static byte[] Png(SKColor colour)
        {
            using var bitmap = new SKBitmap(256, 256);
            bitmap.Erase(colour);
            using var image = SKImage.FromBitmap(bitmap);
            return image.Encode(SKEncodedImageFormat.Png, 100).ToArray();
        }

        /// <summary>
        /// A map type of levels 10 and 11 around the place: the tile holding the place bright in the
        /// level's colour, the tiles around it dark.
        /// </summary>
        internal static void AddMapType(string appData, int mapTypeId, string name, SKColor level10, SKColor level11, GPDatum datum = GPDatum.nWGS84)
        {
            // The coverage stored with the map type is a single two-point polygon.
            var polygon = new wgs84Polygon { Points = new List<wgs84Pt> { new wgs84Pt(-3e6, 50e6), new wgs84Pt(0, 53e6) } };
            using (var database = new SQLiteConnection(Path.Combine(appData, "omn3.db3")))
            {
                // sqlite-net creates the table only when it is missing, so a second call on the
                // same folder adds another row; each call needs its own mapTypeId, because Id is
                // taken from it.
                database.CreateTable<OMN3MapType>(CreateFlags.ImplicitPK);
                database.Insert(new OMN3MapType
                {
                    Id = mapTypeId.ToString(), MapTypeId = mapTypeId, FullName = name, MinLevelOfDetail = 10, MaxLevelOfDetail = 11,
                    MapDatum = datum, Coverage = new Coverage(new List<wgs84Polygon> { polygon }).ToBytes()
                });
            }

            // Each map type's tiles live in a folder named for its id, in one store named 0.db3.
            var folder = Directory.CreateDirectory(Path.Combine(appData, "Tiles", mapTypeId.ToString())).FullName;
            using var store = new SQLiteConnection(Path.Combine(folder, "0.db3"));
            store.CreateTable<DbTile>();
            foreach (var (level, colour) in new[] { (10, level10), (11, level11) })
            {
                // The place's pixel is divided by the tile size to get its tile, so a pixel of
                // (1300, 870) falls in tile (5, 3).
                var pixel = GoogleMaps.LatLonToPixel(Latitude, Longitude, level);
                int x = (int)(pixel.X / 256), y = (int)(pixel.Y / 256);
                // Each level gets 9 by 7 tiles (dx -4..4, dy -3..3), 63 in all. Only the centre
                // tile is bright; the others have every channel divided by 3, so Lime becomes (0,
                // 85, 0) and Yellow becomes (85, 85, 0), which other tests match exactly.
                for (int dx = -4; dx <= 4; dx++)
                    for (int dy = -3; dy <= 3; dy++)
                        store.Insert(new DbTile
                        {
                            SubQuad = GoogleMaps.TileXYToQuadKey(x + dx, y + dy, level),
                            Image = Png(dx == 0 && dy == 0 ? colour : new SKColor((byte)(colour.Red / 3), (byte)(colour.Green / 3), (byte)(colour.Blue / 3)))
                        });
            }
        }

        /// <summary>
        /// The colour the map painted where the place is, and the level the status shows, for each
        /// "show" in the output.
        /// </summary>
        private List<(SKColor AtPlace, string Level)> Shown(string output)
        {
            // Each show prints one painted file and one level label, and they are paired by order.
            var maps = Regex.Matches(output, @"canvasView painted: (\S+)").Select(m => m.Groups[1].Value).ToList();
            var levels = Regex.Matches(output, "Label \"(Level \\d+)\"").Select(m => m.Groups[1].Value).ToList();
            // Unequal counts would pair a file with the wrong show's level.
            Assert.Equal(maps.Count, levels.Count);
            return maps.Zip(levels, (file, level) =>
            {
                using var bitmap = SKBitmap.Decode(file);
                // Any label other than "Level 10" is taken to be level 11.
                var level10 = level == "Level 10" ? 10 : 11;
                var pixel = GoogleMaps.LatLonToPixel(Latitude, Longitude, level10);
                // The place is at the middle of the map; the pixel is taken a little way into its tile.
                var inTile = (X: pixel.X % 256, Y: pixel.Y % 256);
                // Going back from the map's middle by the place's offset inside its tile reaches
                // the tile's top-left corner, and adding 128 reaches the tile's centre. For
                // example, a width of 800 and an offset of 40 give 400 - 40 + 128 = 488.
                int px = (int)(bitmap.Width / 2 - inTile.X + 128), py = (int)(bitmap.Height / 2 - inTile.Y + 128);
                return (bitmap.GetPixel(px, py), level);
            }).ToList();
        }

        [Fact]
        public void MapShowsTheStoredTilesAtItsLevelZoomsWithinItsLevelsAndSwitchesMapType()
        {
            // Hills is added first and is the map shown at the start, so the first show is red at
            // level 10.
            AddMapType(AppData, 7, "Hills", SKColors.Red, SKColors.Lime);
            AddMapType(AppData, 8, "Plains", SKColors.Blue, SKColors.Yellow);

            var (output, exitCode) = ProgramRunner.Run(_home,
                "show\nzoomIn:\nshow\nzoomIn:\nshow\npick MapPopup 1\nshow\ntap ZoomOutTapped\ntap ZoomOutTapped\nshow\nquit:\n");

            // The second zoom-in stays at level 11, the map type's maximum. Picking Plains keeps
            // level 11, giving yellow. The first zoom-out gives blue at level 10, and the second
            // is held at level 10, the minimum.
            Assert.Equal(new[]
            {
                (SKColors.Red, "Level 10"), (SKColors.Lime, "Level 11"), (SKColors.Lime, "Level 11"),
                (SKColors.Yellow, "Level 11"), (SKColors.Blue, "Level 10")
            }, Shown(output));
            Assert.Contains("[MapPopup: Hills | Plains; selected Plains]", output);
            // The status shows the place in degrees to five decimals.
            Assert.Contains("\"51.50000, -1.50000\"", output);
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void StatusOfABritishMapTypeShowsDegreesOutsideItsGrid()
        {
            // The OSGB36 datum makes the status show a grid reference while the place is inside
            // that grid.
            AddMapType(AppData, 7, "Hills", SKColors.Red, SKColors.Lime, GPDatum.nOSGB36);

            // The find panel is set to degrees and sent to a point far outside the grid, where the
            // status falls back to degrees.
            var (output, exitCode) = ProgramRunner.Run(_home,
                "show\nfind:\ntap btnGridRef\npick gridRefPicker 2\ntype tbLatLon -33.87 151.21\ntap btnGo\nshow\nquit:\n");

            Assert.Contains("Label \"SU 34803 78014\"", output);
            Assert.Contains("Label \"-33.87000, 151.21000\"", output);
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void ShownFileHasItsRouteAndTrackDrawnAlongTheirLegsUntilHidden()
        {
            AddMapType(AppData, 8, "Plains", SKColors.Blue, SKColors.Yellow);
            // The route has three points and the track five, giving two route legs and four track
            // legs.
            var route = new[] { (51.51, -1.53), (51.52, -1.50), (51.51, -1.47) };
            var track = new[] { (51.49, -1.54), (51.48, -1.52), (51.49, -1.50), (51.48, -1.48), (51.49, -1.46) };
            var walk = Path.Combine(_home, "walk.gpx");
            File.WriteAllText(walk, "<gpx version=\"1.1\" creator=\"hand\" xmlns=\"http://www.topografix.com/GPX/1/1\"><rte>" +
                string.Concat(route.Select(p => $"<rtept lat=\"{p.Item1}\" lon=\"{p.Item2}\" />")) + "</rte><trk><trkseg>" +
                string.Concat(track.Select((p, i) => $"<trkpt lat=\"{p.Item1}\" lon=\"{p.Item2}\"><time>2021-06-01T10:0{i}:00Z</time></trkpt>")) +
                "</trkseg></trk></gpx>");

            var (output, _) = ProgramRunner.Run(_home, $"gpxManager:\ntap btnImport\n{walk}\npick listView 0\ntap btnOpen\nshow\ntap btnShowHide\nshow\nquit:\n");

            // The place's level-11 pixel, the origin from which every point is placed relative to
            // the bright tile.
            var place = GoogleMaps.LatLonToPixel(Latitude, Longitude, 11);
            var drawn = Regex.Matches(output, @"canvasView painted: (\S+)").Select(m =>
            {
                using var bitmap = SKBitmap.Decode(m.Groups[1].Value);
                // The bright tile holds the place; its top left pixel places the points.
                int corner = Array.IndexOf(bitmap.Pixels, SKColors.Yellow);
                SKPoint On((double Lat, double Lon) a)
                {
                    var (x, y) = GoogleMaps.LatLonToPixel(a.Lat, a.Lon, 11);
                    // The column and row of that corner, plus the place's offset inside its tile,
                    // plus the point's pixel offset from the place, give the point's position in
                    // the painted image.
                    return new SKPoint((float)(corner % bitmap.Width + x - place.X + place.X % 256), (float)(corner / bitmap.Width + y - place.Y + place.Y % 256));
                }
                // A leg counts as drawn when the pixel halfway along it is neither tile colour,
                // bright or dark.
                bool Between(SKPoint a, SKPoint b) =>
                    !new[] { SKColors.Yellow, new SKColor(85, 85, 0) }.Contains(bitmap.GetPixel((int)(a.X + b.X) / 2, (int)(a.Y + b.Y) / 2));
                // Six leg checks come first. The last two test the midpoint between the image's
                // top-left corner and each line's first point, where nothing should be drawn.
                return route.Zip(route.Skip(1)).Concat(track.Zip(track.Skip(1))).Select(leg => Between(On(leg.First), On(leg.Second)))
                    .Concat(new[] { route[0], track[0] }.Select(p => Between(SKPoint.Empty, On(p)))).ToArray();
            }).ToArray();

            // With the file shown, all six legs are drawn and both control midpoints are bare.
            Assert.Equal(new[] { true, true, true, true, true, true, false, false }, drawn[0]);
            // After btnShowHide, no leg is drawn.
            Assert.All(drawn[1], Assert.False);
        }

        [Fact]
        public void NoteIsSavedOnceInTheStoreNamedForIt()
        {
            // The path typed into FileNameEntry, which the assertion then reads back.
            var store = Path.Combine(_home, "notes.realm");

            var (output, _) = ProgramRunner.Run(_home,
                "tap TapGestureRecognizer_Tapped\ntype NotesMainText Bridge closed at the ford\ntap TapGestureRecognizer_Tapped_1\n" +
                $"type FileNameEntry {store}\ntap SaveButton\ntap TapGestureRecognizer_Tapped_1\ntap TapGestureRecognizer_Tapped_1\nquit:\n");

            Assert.DoesNotContain("error", output);
            // The taps on TapGestureRecognizer_Tapped_1 after the save must not write the text a
            // second time.
            Assert.Single(Regex.Matches(File.ReadAllText(store), "Bridge closed at the ford"));
        }
    }
}
