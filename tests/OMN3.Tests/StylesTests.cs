/*
 * StylesHome is one class fixture for all of StylesTests. It makes a home folder, sets HOME,
 * initialises Forms, makes an Application if none exists, and starts the program's services. Each
 * test resets HOME to that folder, because other tests in the process change it, and drains the
 * main-thread queue afterwards. Most tests drive the style view model, GPX style extensions and
 * the icon manager in this process. Three run the whole program in homes of their own beneath the
 * fixture's folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ALVATIA.Map;
using ALVATIA.Models;
using OMN3.ViewModels;
using SkiaSharp;
using TelreTra.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using Xunit;
using IconManager = OMN3.Services.IconManager;

namespace OMN3.Tests
{
    /// <summary>
    /// One home folder for the style and icon view models, whose libraries and store are the
    /// program's own for the whole run.
    /// </summary>
    public class StylesHome : IDisposable
    {
        public string Home { get; } = Path.Combine(Path.GetTempPath(), "omn3-styles-" + Guid.NewGuid().ToString("N"));

        public StylesHome()
        {
            Directory.CreateDirectory(Home);
            Environment.SetEnvironmentVariable("HOME", Home);
            Forms.Init();
            // An Application that already exists is kept; a new one is made only when there is
            // none.
            if (Application.Current == null)
                new Application();
            Startup.Init("appsettings.json");
        }

        public void Dispose()
        {
            Directory.Delete(Home, true);
        }
    }

    /// <summary>
    /// Classes in the same xUnit collection never run at the same time as each other.
    /// </summary>
    [Collection("GPS")]
    public class StylesTests : IClassFixture<StylesHome>, IDisposable
    {
        private readonly StylesHome _home;

        public StylesTests(StylesHome aHome)
        {
            _home = aHome;
            // Put back on every test, since other tests in the process set HOME to their own
            // folders.
            Environment.SetEnvironmentVariable("HOME", aHome.Home);
        }

        public void Dispose()
        {
            // Runs work queued for the main thread during the test, so it does not spill into the
            // next one.
            MainThreadQueue.RunPending();
        }

        [Fact]
        public async Task DeletedStylesLeaveTheirItemsDrawable()
        {
            var file = Path.Combine(_home.Home, "ridge.gpx");
            File.WriteAllText(file, "<gpx version=\"1.1\" creator=\"hand\" xmlns=\"http://www.topografix.com/GPX/1/1\">" +
                "<wpt lat=\"51.5\" lon=\"-1.5\"><name>Cairn</name></wpt><trk><name>Ridge</name><trkseg>" +
                "<trkpt lat=\"51.5\" lon=\"-1.5\"/><trkpt lat=\"51.51\" lon=\"-1.49\"/></trkseg></trk></gpx>");
            var gpx = GPX.LoadFile(file);
            var styles = new SMViewModel();
            // Ridge is made as a red line style and Cairn as a waypoint style, both given to the
            // loaded file, then both deleted.
            await styles.NewLineStyleAsync("Ridge");
            styles.LineColor = Color.Red;
            await styles.NewWpStyleAsync("Cairn");
            gpx.SetLineStyle("Ridge");
            gpx.SetWpStyle("Cairn");

            Assert.True(await styles.DeleteLineStyleAsync());
            Assert.True(await styles.DeleteWpStyleAsync());

            // Items that already had the styles keep their colour and style name.
            Assert.Equal(SKColors.Red, gpx.Tracks[0].TrackColor());
            Assert.Equal("Cairn", gpx.Waypoints[0].WpStyle.Name);
            // The database no longer holds Ridge.
            Assert.Empty(await App.Resolve<IDatabaseService>().GetLineStylesAsync(new LineStyle("Ridge")));
            gpx.SetLineStyle("Ridge");
            // Applying Ridge again, or looking up Cairn, now gives the default style.
            Assert.Equal(MelvatraStyleManager.DefaultLineStyleName, gpx.Tracks[0].LineStyle.Name);
            Assert.Equal(MelvatraStyleManager.DefaultWpStyleName, Shared.WpStyleLibrary.GetWpStyle("Cairn").Name);
            Assert.Equal(MelvatraStyleManager.DefaultLineStyleName, styles.CurrentLineStyle.Name);
        }

        [Fact]
        public void TrackKeepsItsLineStyleExtensionBesideItsWaypointStyle()
        {
            var track = new Track { extensions = new extensions(), LineStyle = new LineStyle("Ridge"), WpStyle = new WpStyle() };

            track.SetLineStyleExtension("Line:Top:Ridge");
            track.SetWpStyleExtension("Cairn");

            // The waypoint extension set afterwards leaves the Track entry holding the line
            // string.
            Assert.Contains(track.extensions.Any, x => x.GetAttribute("key") == "Track" && x.InnerText == "Line:Top:Ridge");
        }

        [Fact]
        public void StyleExtensionGoesIntoNewExtensions()
        {
            var extensions = new extensions();

            extensions.addStyleExtension("Trail");

            // A new extensions object gets exactly one element, holding the style name.
            Assert.Contains("Trail", Assert.Single(extensions.Any).InnerXml);
        }

        [Fact]
        public void NewWaypointGivesTheLineStyleItWasGiven()
        {
            var waypoint = new Waypoint(null, "Flag", 51.5, -1.5);

            waypoint.LineStyle = new LineStyle("Ridge");

            Assert.Equal("Ridge", waypoint.LineStyle.Name);
        }

        [Fact]
        public async Task RoutePointStyleSetsTheLineOfThePointsThatHaveOne()
        {
            var file = Path.Combine(_home.Home, "road.gpx");
            // Both route points carry the Old waypoint style, but only the second also carries a
            // line style.
            File.WriteAllText(file, "<gpx version=\"1.1\" creator=\"hand\" xmlns=\"http://www.topografix.com/GPX/1/1\" xmlns:om=\"http://www.melvatra.com/GPX/1/1\">" +
                "<rte><name>Road</name><rtept lat=\"51.5\" lon=\"-1.5\"><extensions><om:iSymbol wpStyle=\"Old\"/></extensions></rtept>" +
                "<rtept lat=\"51.6\" lon=\"-1.5\"><extensions><om:iSymbol wpStyle=\"Old\"/><om:iLine lineStyle=\"Old\"/></extensions></rtept></rte></gpx>");
            var road = GPX.LoadFile(file).Routes[0];
            var styles = new SMViewModel();
            await styles.NewWpStyleAsync("Bend");
            await styles.NewWpStyleAsync("Fork");
            // Only Fork sets the line style automatically.
            Shared.WpStyleLibrary.GetWpStyle("Fork").AutomaticLineStyle = true;

            road.SetWpStyleExtension("Bend");
            // Bend does not set the line style automatically, so the route's line style stays
            // null.
            Assert.Null(road.LineStyle);
            road.SetWpStyleExtension("Fork");

            // Fork replaces each point's waypoint style.
            Assert.Equal("Fork", road.RoutePoints[0].extensions.iSymbol.wpStyle);
            // The first point had no line extension and still has none.
            Assert.Null(road.RoutePoints[0].extensions.iLine);
            // The second point's existing line extension is set to the default line style.
            Assert.Equal(MelvatraStyleManager.DefaultLineStyleName, road.RoutePoints[1].extensions.iLine.lineStyle);
        }

        [Fact]
        public void RouteWithExtensionsButNoPointExtensionsHasNoMostCommonLineStyle()
        {
            var file = Path.Combine(_home.Home, "lane.gpx");
            File.WriteAllText(file, "<gpx version=\"1.1\" creator=\"hand\" xmlns=\"http://www.topografix.com/GPX/1/1\" xmlns:x=\"urn:test\">" +
                "<rte><name>Lane</name><extensions><x:colour>red</x:colour></extensions><rtept lat=\"51.5\" lon=\"-1.5\"/></rte></gpx>");

            // Extensions on the route alone give an empty string, not null.
            Assert.Equal("", GPX.LoadFile(file).Routes[0].LineStyleMostCommon);
        }

        [Fact]
        public async Task FolderRenameRefusesAnEmptyNameAndKeepsANewOne()
        {
            var icons = new IconManagerViewModel();
            await icons.NewFolderAsync("Gates");

            // An empty name is refused and the selected folder keeps its name.
            Assert.False(await icons.RenameAsync(""));
            Assert.Equal("Gates", icons.SelectedFolderName);
            Assert.True(await icons.RenameAsync("Stiles"));

            // Reloading checks the rename against what was saved, not only against the view
            // model's copy.
            IconManager.Load();
            var stiles = IconManager.IconFolders.Single(x => x.DirectoryName == "Stiles");
            Assert.Empty(stiles.MelvatraIcons);
            Assert.DoesNotContain(IconManager.IconFolders, x => x.DirectoryName == "Gates");
        }

        /// <summary>
        /// An icon of its own folder, imported from a PNG file.
        /// </summary>
        private async Task<OMN3.Services.MelvatraIcon> ImportIconAsync(IconManagerViewModel aIcons, string aFolder)
        {
            // Each icon's PNG is named for its folder and is magenta like every other test icon.
            var png = Path.Combine(_home.Home, aFolder + " sign.png");
            File.WriteAllBytes(png, MapViewTests.Png(SKColors.Magenta));
            await aIcons.NewFolderAsync(aFolder);
            return await aIcons.ImportAsync(png);
        }

        [Fact]
        public async Task MovedIconIsDeletedFromTheFolderItWasMovedTo()
        {
            var icons = new IconManagerViewModel();
            var icon = await ImportIconAsync(icons, "Posts");
            await icons.NewFolderAsync("Fences");

            // The second argument to RenameIconAsync is a folder name, so the icon moves to
            // Fences.
            Assert.True(await IconManager.RenameIconAsync(icon, "Fences"));
            Assert.True(await IconManager.DeleteIconAsync(icon));

            Assert.Contains(IconManager.IconFolders, x => x.DirectoryName == "Posts");
            // Posts stays, and no folder still lists the deleted icon.
            Assert.DoesNotContain(IconManager.IconFolders, x => x.MelvatraIcons.Any(y => y.IconName == icon.IconName));
        }

        [Fact]
        public async Task IconMovedIntoANewFolderIsThereAfterTheFolderIsRenamed()
        {
            var icons = new IconManagerViewModel();
            var icon = await ImportIconAsync(icons, "Rails");

            // Rungs is made by the move, then renamed. The icon is found by its display name after
            // a reload.
            Assert.True(await IconManager.RenameIconAsync(icon, "Rungs"));
            Assert.True(await IconManager.RenameFolderAsync("Rungs", "Steps"));

            IconManager.Load();
            Assert.Contains(IconManager.IconFolders.Single(x => x.DirectoryName == "Steps").MelvatraIcons, x => x.DisplayName == icon.DisplayName);
        }

        [Fact]
        public async Task DeletingAFoldersOwnIconLeavesTheLibraryUsable()
        {
            var icons = new IconManagerViewModel();
            var icon = await ImportIconAsync(icons, "Cairns");

            // Deletes the icon recorded as its folder's own icon.
            await IconManager.DeleteIconAsync(icon.Parent.MelvatraIcon);

            var lookup = IconManager.HasDuplicateDisplayNameAsync(icon.DisplayName);
            // A lookup that takes more than 5 s means the library was left locked.
            Assert.True(await Task.WhenAny(lookup, Task.Delay(5000)) == lookup, "the icon library is locked");
        }

        [Fact]
        public async Task LoadedIconImageIsAnnounced()
        {
            var imported = await ImportIconAsync(new IconManagerViewModel(), "Bridges");
            // A new icon object with only the imported Id. Its image must arrive through
            // PropertyChanged with a non-null Icon.
            var icon = new OMN3.Services.MelvatraIcon { Id = imported.Id };
            var announced = false;
            icon.PropertyChanged += (s, e) => announced |= e.PropertyName == nameof(icon.Icon) && icon.Icon != null;

            icon.SetIconName();

            await Waiting.For(() => announced);
        }

        /// <summary>
        /// Folders made after the icons are reset are listed in the icon manager's menu.
        /// </summary>
        [Fact]
        public void FoldersMadeAfterAnIconResetAreListed()
        {
            var home = Path.Combine(_home.Home, "run-reset");
            Directory.CreateDirectory(Path.Combine(home, "Library", "Application Support", "OMN3"));

            // Folders are made in the same run, right after the icon reset.
            var (output, _) = ProgramRunner.Run(home, "settings:\npick PickerSettings 7\ntap ResetIconsClicked\nYes\nclose\n" +
                "iconManager:\ntap btnNewFolder\nGates\ntap btnNewFolder\nStiles\nshow\nquit:\n");

            Assert.Contains("SfRadialMenuItem Gates \"Gates\"", output);
            Assert.Contains("SfRadialMenuItem Stiles \"Stiles\"", output);
        }

        /// <summary>
        /// Styles made, edited and deleted in the style managers' windows are there after a restart.
        /// </summary>
        [Fact]
        public void StyleManagersKeepTheirStylesAfterARestart()
        {
            var home = Path.Combine(_home.Home, "run-styles");
            Directory.CreateDirectory(Path.Combine(home, "Library", "Application Support", "OMN3"));
            // The first run makes Trail and Wide, edits both, and makes and deletes Spare. The
            // second run reads them back.
            ProgramRunner.Run(home, "waypointStyleManager:\ntap btnNewWpStyle\nTrail\npick wpStyleList 1\npick pickFontSize 5\nclose\n" +
                "lineStyleManager:\ntap btnNewLineStyle\nWide\npick lineStyleList 1\ntype txtLineWidth 5\ntap btnLineColour\npick colourPicker 8\n" +
                "tap btnNewLineStyle\nSpare\ntap btnDeleteLineStyle\nquit:\n");

            var (output, _) = ProgramRunner.Run(home, "waypointStyleManager:\npick wpStyleList 1\nlineStyleManager:\npick lineStyleList 1\nshow\nquit:\n");

            Assert.Contains("[1] Trail", output);
            Assert.Contains("Picker pickFontSize \"18\"", output);
            Assert.Contains("[1] Wide", output);
            Assert.DoesNotContain("Spare", output);
            Assert.Contains("Entry txtLineWidth \"5\"", output);
            // Only the start of the colour label is matched.
            Assert.Contains("Label lblLineColour \"[Color: A=1, R=0, G=0, B=1", output);
        }

        /// <summary>
        /// An icon imported into a new folder and picked for the open GPX's waypoint is what the map
        /// draws that waypoint with.
        /// </summary>
        [Fact]
        public void PickedIconIsDrawnForTheWaypoint()
        {
            var home = Path.Combine(_home.Home, "run-icons");
            var appData = Directory.CreateDirectory(Path.Combine(home, "Library", "Application Support", "OMN3")).FullName;
            // The tiles are blue and yellow and their darker thirds, so any magenta pixel in the
            // painted map can only come from the icon.
            MapViewTests.AddMapType(appData, 8, "Plains", SKColors.Blue, SKColors.Yellow);
            var walk = Path.Combine(home, "walk.gpx");
            File.WriteAllText(walk, "<gpx version=\"1.1\" creator=\"hand\" xmlns=\"http://www.topografix.com/GPX/1/1\">" +
                $"<wpt lat=\"{MapViewTests.Latitude}\" lon=\"{MapViewTests.Longitude}\"><name>Stile</name></wpt></gpx>");
            var png = Path.Combine(home, "stile.png");
            File.WriteAllBytes(png, MapViewTests.Png(SKColors.Magenta));

            // The icon is imported into a new Signs folder, marked favourite and chosen for the
            // file's one waypoint.
            var (output, _) = ProgramRunner.Run(home, $"gpxManager:\ntap btnImport\n{walk}\npick listView 0\ntap btnOpen\nclose\n" +
                $"iconManager:\ntap btnNewFolder\nSigns\ntap btnImport\n{png}\npick iconList 0\ntap btnFavourite\npick waypointList 0\ntap btnSelect\nshow\nquit:\n");

            Assert.Contains("[0] stile (favourite)", output);
            // Only the first painted map is checked.
            using (var map = SKBitmap.Decode(Regex.Match(output, @"canvasView painted: (\S+)").Groups[1].Value))
                Assert.Contains(map.Pixels, x => x == SKColors.Magenta);
        }
    }
}
