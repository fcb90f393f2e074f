/*
 * Keeps the print settings in a PrintingViewModel, keeps its print area in step with the shown GPX
 * files or the visible map, and opens or closes the print window through IPrintWindow. Any
 * view-model change other than PrintProgress asks the map for a render that is not forced.
 * PrintMap draws each print box into a bitmap with a MapImage and sends it to the printer one page
 * at a time, reporting progress to a callback.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using OMN3.Controls;
using OMN3.Interfaces;
using OMN3.macOS.Map;
using OMN3.Map;
using OMN3.Utils;
using OMN3.ViewModels.MyMaps;
using omn3Functions.Shared.Map;
using SkiaSharp;
using TelreTra.Interfaces;
using TelreTra.OGrids;

namespace OMN3.Services
{
    public class PrintService : IPrintService
    {
        /// <summary>
        /// Last value given to SetVisible; Refresh refreshes the print window only while it is
        /// true.
        /// </summary>
        private bool isVisible;
        private PrintingViewModel printingViewModel;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async void Reset()
        {
            // Clears every selection to null and every flag to false, then Refresh recomputes the
            // print area.
            var vm = printingViewModel;
            vm.OrientationSelection = vm.OverlapSelection = vm.PageLayoutSelection = vm.ZoomSelection = vm.ScaleSelection = vm.SelectedPrinter = null;
            vm.MapType = null;
            vm.PrintSpots = vm.ShowGlobalGrid = vm.ShowPageBoundaries = vm.PrintToScale = false;
            Refresh();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async void Refresh()
        {
            // The area is recomputed on each call, even while the print window is hidden.
            printingViewModel.PrintArea = ShownArea();
            if (isVisible)
                App.Resolve<IPrintWindow>().Refresh();
        }

        /// <summary>
        /// The area of the GPX files shown on the map, else the area the map shows.
        /// </summary>
        private static (double North, double West, double South, double East) ShownArea()
        {
            // Gathers the waypoints, route points and track points of every shown GPX into one
            // list.
            var points = App.ShownGpx.SelectMany(g => g.Waypoints.Concat(g.Routes.SelectMany(r => r.RoutePoints))
                .Concat(g.Tracks.SelectMany(t => t.trkseg.SelectMany(s => s.TrackPoints)))).ToList();
            if (points.Count > 0)
                return (points.Max(p => p.lat), points.Min(p => p.lon), points.Min(p => p.lat), points.Max(p => p.lon));
            // With no points and no MapControl, the result is four zeros.
            if (!(StaticDataNew.Map is MapControl map))
                return default;
            // Converts the map's top-left and bottom-right pixel corners at its current level of
            // detail; the top-left corner gives north and west.
            var topLeft = GoogleMaps.PixelToLatLon(map.MapRect.Map.TL.X, map.MapRect.Map.TL.Y, map.MapRect.LevelOfDetail);
            var bottomRight = GoogleMaps.PixelToLatLon(map.MapRect.Map.BR.X, map.MapRect.Map.BR.Y, map.MapRect.LevelOfDetail);
            return (topLeft.Latitude, topLeft.Longitude, bottomRight.Latitude, bottomRight.Longitude);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetVisible(bool isVisible)
        {
            // The flag is stored first, so the Refresh below sees the window as visible.
            this.isVisible = isVisible;
            if (!isVisible)
            {
                App.Resolve<IPrintWindow>().Close();
                return;
            }
            // The window is shown before Refresh, so the window refresh runs on an open window.
            App.Resolve<IPrintWindow>().Show();
            Refresh();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PrintService()
        {
            printingViewModel = new PrintingViewModel(this);
            // PrintProgress is left out so progress updates while printing do not re-render the
            // map; a null map is skipped.
            printingViewModel.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != nameof(PrintingViewModel.PrintProgress))
                    StaticDataNew.Map?.SpeedRender(false);
            };
        }

        public PrintingViewModel PrintingVM => printingViewModel;

        /// <summary>
        /// Prints the print area's pages (the print boxes) of the map type chosen: each page's image
        /// is drawn by a MapImage and handed to the printer chosen, and the callback is told the page
        /// and the percentage printed.
        /// </summary>
        public void PrintMap(Action<int, int> callback)
        {
            // Runs the printing on the thread pool and blocks the caller until every page has been
            // sent; an exception is rethrown to the caller.
            Task.Run(() => PrintPagesAsync(callback)).GetAwaiter().GetResult();
        }

        private async Task PrintPagesAsync(Action<int, int> callback)
        {
            var boxes = printingViewModel.PrintBoxes();
            var (width, height) = printingViewModel.PageSize;
            var mapTypeId = printingViewModel.MapTypeId;
            // A missing logo becomes an empty array, so each page's MemoryStream still gets a
            // buffer.
            var logo = await App.Resolve<IDatabaseService>().GetCartographerLogoAsync(mapTypeId) ?? new byte[0];
            var printInfo = NSPrintInfo.SharedPrintInfo;
            // Only the exact string "Landscape" gives landscape; anything else, null included,
            // gives portrait.
            printInfo.Orientation = printingViewModel.OrientationSelection == "Landscape" ? NSPrintingOrientation.Landscape : NSPrintingOrientation.Portrait;
            printInfo.Printer = NSPrinter.PrinterWithName(printingViewModel.SelectedPrinter ?? "");
            printingViewModel.TotalPages = boxes.Count;

            // Pages count from 1, so box index is page - 1.
            for (int page = 1; page <= boxes.Count; page++)
            {
                var box = boxes[page - 1];
                var level = box._MapTypeZoomID;
                // The corners are taken crosswise from the box: top-left from BL.x and TR.y,
                // bottom-right from TR.x and BL.y, both at the box's own level.
                var topLeft = GoogleMaps.PixelToLatLon(box.BL.x, box.TR.y, level);
                var bottomRight = GoogleMaps.PixelToLatLon(box.TR.x, box.BL.y, level);
                // These are static fields, overwritten for each page; the loop awaits each page
                // before setting them for the next.
                GridGraph.topLeft = new Location(topLeft.Latitude, topLeft.Longitude);
                GridGraph.bottomRight = new Location(bottomRight.Latitude, bottomRight.Longitude);
                // A new stream per page over the same bytes, so each page reads the logo from its
                // start.
                App.LogoImage = new MemoryStream(logo);

                // Completed by the MapImage callback; TrySetResult ignores any later call, and the
                // lambda reads image only when called, after the variable holds the new MapImage.
                var drawn = new TaskCompletionSource<SKBitmap>();
                MapImage image = null;
                using (image = new MapImage((p, tiles) => drawn.TrySetResult(image.Bitmap), page))
                {
                    // The drawing rectangle is the page size at the box's level; printing then
                    // waits on the callback's bitmap, not on BuildBitmap alone.
                    await image.BuildBitmap(mapTypeId, printingViewModel.PrintSpots, printingViewModel.ShowGlobalGrid,
                        printingViewModel.ShowGlobalGrid, null, new OPointRect(0, 0, (float)width, (float)height, mapTypeId, level));
                    Print(await drawn.Task, printInfo, $"page{page}");
                }

                printingViewModel.CurrentPage = page;
                // Integer percentage: with 3 boxes the callback gets 33, 66 and 100.
                callback(page, 100 * page / boxes.Count);
            }
        }

        /// <summary>
        /// Hands the page's image to the printer.
        /// </summary>
        private static void Print(SKBitmap page, NSPrintInfo printInfo, string title)
        {
            // The bitmap is passed to AppKit as PNG data at quality 100; the view is sized to the
            // bitmap's pixels.
            using (var data = page.Encode(SKEncodedImageFormat.Png, 100))
            {
                var view = new NSImageView(new CGRect(0, 0, page.Width, page.Height))
                {
                    Image = new NSImage(NSData.FromArray(data.ToArray())) { Size = new CGSize(page.Width, page.Height) }
                };
                var operation = NSPrintOperation.FromView(view, printInfo);
                // No print panel, so each page goes straight to the printer set in printInfo,
                // titled page1, page2 and so on.
                operation.ShowsPrintPanel = false;
                operation.JobTitle = title;
                operation.RunOperation();
            }
        }

        /// <summary>
        /// Opens the print window.
        /// </summary>
        public void EnableKRT2Printer()
        {
            // Same as SetVisible(true): shows the print window and refreshes the print area.
            SetVisible(true);
        }
    }
}
