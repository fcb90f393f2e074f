/*
 * Builds a home folder holding the shared Hills map type and a printer folder, sets HOME and the
 * printer-folder preference, and starts the program's services in this process. It then sets up
 * the print view model for landscape page printing at level 11, with no overlap and no grid. Most
 * tests set a print area in level-11 pixels around the place, call PrintMap and read the PNG pages
 * written to the printer folder. Others drive the print panel's controls, build a MapImage
 * directly, or run the whole program through ProgramRunner.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OMN3.Const;
using OMN3.macOS.Map;
using OMN3.Map;
using OMN3.ViewModels.MyMaps;
using omn3Functions.Shared.Map;
using SkiaSharp;
using Syncfusion.SfBusyIndicator.XForms;
using TelreTra.Interfaces;
using TelreTra.OGrids;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using Xunit;

namespace OMN3.Tests
{
    /// <summary>
    /// Printing through the print window's view model, the program's printer's, on a map type of
    /// the test's own and a printer folder in a home folder of its own.
    /// </summary>
    public class PrintTests : IDisposable
    {
        private readonly string _home = Path.Combine(Path.GetTempPath(), "omn3-print-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The folder that receives the page images, named page1.png, page2.png, and page1-2.png
        /// for a second print of page 1.
        /// </summary>
        private string Printer => Path.Combine(_home, "printer");
        private readonly PrintingViewModel _print;

        public PrintTests()
        {
            var appData = Directory.CreateDirectory(Path.Combine(_home, "Library", "Application Support", "OMN3")).FullName;
            // HOME is changed for the whole test process before AddMapType and Startup.Init run.
            Environment.SetEnvironmentVariable("HOME", _home);
            MapViewTests.AddMapType(appData, 7, "Hills", SKColors.Red, SKColors.Lime);
            Preferences.Set(Settings.PrinterFolder, Printer);
            Startup.Init("appsettings.json");
            // This points the tile service at the Tiles folder that AddMapType filled.
            App.Resolve<ITileIOService>().SetDirectory(Path.Combine(appData, "Tiles"));
            _print = App.rtbPrinter.PrintingVM;
            // The map type id 7 given to AddMapType, cast to the program's enum.
            _print.MapType = (Common.Common.MapType)7;
            _print.OrientationSelection = "Landscape";
            _print.PageLayoutSelection = "Print Page";
            _print.OverlapSelection = "0";
            _print.ZoomSelection = "11";
            _print.ShowGlobalGrid = false;
        }

        public void Dispose()
        {
            Directory.Delete(_home, true);
        }

        /// <summary>
        /// An area around the place of the size in pixels of level 11.
        /// </summary>
        private void Area(double width, double height)
        {
            var (x, y) = GoogleMaps.LatLonToPixel(MapViewTests.Latitude, MapViewTests.Longitude, 11);
            var topLeft = GoogleMaps.PixelToLatLon(x - width / 2, y - height / 2, 11);
            var bottomRight = GoogleMaps.PixelToLatLon(x + width / 2, y + height / 2, 11);
            _print.PrintArea = (topLeft.Latitude, topLeft.Longitude, bottomRight.Latitude, bottomRight.Longitude);
        }

        private List<(int Page, int Progress)> Print()
        {
            var pages = new List<(int, int)>();
            // Each page and its progress percentage are added in the order PrintMap reports them,
            // and the list is read once PrintMap returns.
            _print._printing.PrintMap((page, progress) => pages.Add((page, progress)));
            return pages;
        }

        /// <summary>
        /// The caller owns the decoded bitmap and disposes it.
        /// </summary>
        private SKBitmap Page(string name) => SKBitmap.Decode(Path.Combine(Printer, name));

        [Fact]
        public void AreaOfTwoPagesPrintsTwoPageImagesOfTheMapsTiles()
        {
            Area(1200, 400);

            // An area 1200 pixels wide fills two landscape pages, reported at 50 and 100 percent.
            Assert.Equal(new[] { (1, 50), (2, 100) }, Print());

            Assert.Equal(new[] { "page1.png", "page2.png" }, Directory.GetFiles(Printer).Select(Path.GetFileName).OrderBy(n => n));
            foreach (var name in new[] { "page1.png", "page2.png" })
            {
                using var page = Page(name);
                Assert.Equal((842, 595), (page.Width, page.Height));
                // The level-11 colours are bright Lime and its third (0, 85, 0). More than nine
                // tenths of each page must be tiles.
                var level11 = page.Pixels.Count(p => p == SKColors.Lime || p == new SKColor(0, 85, 0));
                Assert.True(level11 > page.Width * page.Height * 9 / 10, $"{name} holds {level11} pixels of the tiles");
            }
            // The place's bright tile is at the pages' join: the right of page 1 and the left of page 2.
            using (var page1 = Page("page1.png"))
                Assert.Equal(SKColors.Lime, page1.GetPixel(835, 297));
            using (var page2 = Page("page2.png"))
                Assert.Equal(SKColors.Lime, page2.GetPixel(5, 297));
        }

        [Fact]
        public void FirstPrinterCanBeChosenAgain()
        {
            // A folder named second is made inside the printer folder before the picker is filled
            // from Printers. Index 1 is chosen, then index 0 again.
            Directory.CreateDirectory(Path.Combine(Printer, "second"));
            var printer = new UI.PrintPanel().FindByName<Picker>("PickerPrinter");
            printer.ItemsSource = _print.Printers;
            printer.SelectedIndex = 1;
            printer.SelectedIndex = 0;
            Area(400, 300);

            Print();

            Assert.True(File.Exists(Path.Combine(Printer, "page1.png")));
        }

        [Fact]
        public void PrintButtonShowsTheProgressOnTheMainThreadUntilThePrintEnds()
        {
            Forms.Init();
            var context = SynchronizationContext.Current;
            // Makes this thread the one MainThreadQueue treats as main; the earlier
            // synchronization context is put back in finally.
            MainThreadQueue.BecomeMainThread();
            try
            {
                Area(400, 300);
                var panel = new UI.PrintPanel();
                var button = panel.FindByName<Button>("btnPrint");
                var busy = panel.FindByName<SfBusyIndicator>("busyIndicator");
                var offMainThread = false;
                // This flags any busy-indicator change made off the main thread.
                busy.PropertyChanged += (s, e) => offMainThread |= !MainThreadQueue.IsMainThread;

                // Two prints run, so the second writes page1-2.png.
                for (int print = 1; print <= 2; print++)
                {
                    button.SendClicked();
                    Assert.False(button.IsEnabled);
                    Assert.True(busy.IsVisible);
                    // Waits up to 200 × 50 ms (10 s), running queued main-thread work each round
                    // so that the end of the print can re-enable the button.
                    for (int i = 0; i < 200 && !button.IsEnabled; i++)
                    {
                        MainThreadQueue.RunPending();
                        Thread.Sleep(50);
                    }
                    Assert.True(button.IsEnabled);
                    Assert.False(busy.IsVisible);
                }

                Assert.True(File.Exists(Path.Combine(Printer, "page1-2.png")));
                Assert.False(offMainThread);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        [Fact]
        public void PrintThatFailsIsShownAndTheProgramGoesOn()
        {
            // A separate home with no map types, where printing fails.
            var home = Path.Combine(_home, "nomaps");
            var appData = Directory.CreateDirectory(Path.Combine(home, "Library", "Application Support", "OMN3")).FullName;
            // The printer folder is given to this run through preferences.json.
            File.WriteAllText(Path.Combine(appData, "preferences.json"), $"{{\"{Settings.PrinterFolder}\": \"{Printer}\"}}");

            // OK answers the failure alert. The show then checks that the button reads Print
            // again.
            var (output, exitCode) = ProgramRunner.Run(home, "printOMN:\ntap btnPrint\nOK\nshow\nquit:\n");

            Assert.Contains("[alert]", output);
            Assert.Contains("Button btnPrint \"Print\"", output);
            Assert.Equal(0, exitCode);
        }

        [Fact]
        public void PrintWindowOpenedAgainOffersItsZoomLevelsAgain()
        {
            var (output, _) = ProgramRunner.Run(_home, "printOMN:\nclose\nprintOMN:\nshow\nquit:\n");

            // On reopening, the zoom picker shows Auto and offers three entries.
            Assert.Contains("Picker PickerZoom \"Auto\" of 3", output);
        }

        [Fact]
        public void GridLinesOnAndOffDiffer()
        {
            Area(400, 300);
            Print();
            _print.ShowGlobalGrid = true;
            // With the grid on, the second print writes page1-2.png. More than a twentieth of its
            // pixels must differ from page1.png.
            Print();

            using var off = Page("page1.png");
            using var on = Page("page1-2.png");
            var changed = off.Pixels.Zip(on.Pixels).Count(p => p.First != p.Second);
            Assert.True(changed > off.Width * off.Height / 20, $"{changed} pixels differ");
        }

        [Fact]
        public async Task PageImageOfAGivenSizeTakesWholeTiles()
        {
            var (x, y) = GoogleMaps.LatLonToPixel(MapViewTests.Latitude, MapViewTests.Longitude, 11);
            var topLeft = GoogleMaps.PixelToLatLon(x - 500, y - 350, 11);
            var bottomRight = GoogleMaps.PixelToLatLon(x + 500, y + 350, 11);
            // MapImage reads its area from these static corners, which are set 500 by 350 level-11
            // pixels around the place.
            GridGraph.topLeft = new Location(topLeft.Latitude, topLeft.Longitude);
            GridGraph.bottomRight = new Location(bottomRight.Latitude, bottomRight.Longitude);
            var drawn = new TaskCompletionSource<bool>();
            using var image = new MapImage((page, tiles) => drawn.TrySetResult(true), 1);

            await image.BuildBitmap(7, false, false, false, new double[] { 1000, 700 }, new OPointRect(0, 0, 1000, 700, 7, 11));
            await drawn.Task;

            // A 1000 by 700 request is rounded up to whole 256-pixel tiles: 4 × 256 = 1024 and 3 ×
            // 256 = 768.
            Assert.Equal((1024, 768), (image.Bitmap.Width, image.Bitmap.Height));
        }

        [Fact]
        public async Task TileLoadedBeforeAPageImageIsBuiltDrawsNothing()
        {
            var drawn = false;
            // This MapImage is made before the print and is never given a page, so its callback
            // must not run in the 1.5 s that follow.
            using var waiting = new MapImage((page, tiles) => drawn = true, 1);
            Area(400, 300);

            Print();
            await Task.Delay(1500);

            Assert.False(drawn);
        }

        [Fact]
        public void NextPageTakesAgainTheOverlap()
        {
            Area(1200, 400);
            _print.OverlapSelection = "20";

            var boxes = _print.PrintBoxes();
            // An overlap of 20 percent moves each page by 80 percent of its 842 width, 673.6,
            // checked to three decimals.
            Assert.Equal(842 * 0.8, boxes[1].BL.x - boxes[0].BL.x, 3);
        }
    }
}
