using System;
using System.Collections.Generic;
using System.Linq;
using ALVATIA.Grids;
using AppKit;
using CoreGraphics;
using OMN3.Interfaces;
using OMN3.Services.HostedServices.Mapping;
using OMN3.Utils;
using omn3Functions.Shared.Map;
using TelreTra.Interfaces;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels.MyMaps
{
    /// <summary>
    /// The choices of a print, what is chosen, and how far printing has got.
    /// </summary>
    public class PrintingViewModel : BaseViewModel
    {
        private int _printProgress;
        private string _orientation, _overlap, _pageLayout, _zoom, _scale;
        private Common.Common.MapType? _mapType;
        private bool _showPageBoundaries, _printToScale;
        private (double North, double West, double South, double East) _printArea;

        public PrintingViewModel(IPrintService printing)
        {
            _printing = printing;
        }

        public readonly IPrintService _printing;

        public List<string> Orientations { get; } = new List<string> { "Portrait", "Landscape" };

        /// <summary>
        /// How much of a page the next page takes again, in percent.
        /// </summary>
        public List<string> Overlaps { get; } = new List<string> { "0", "10", "20" };
        public List<string> PageLayouts { get; } = new List<string> { "Print Page", "Print Image" };

        /// <summary>
        /// "Auto", then the levels of detail of the map type printed.
        /// </summary>
        public List<string> ZoomValues
        {
            get
            {
                var mapType = App.Resolve<IMapTypeService>().GetMapType(MapTypeId);
                var levels = mapType == null ? new int[0] : Enumerable.Range(mapType.MinLevelOfDetail, mapType.MaxLevelOfDetail - mapType.MinLevelOfDetail + 1);
                return new[] { "Auto" }.Concat(levels.Select(l => l.ToString())).ToList();
            }
        }

        /// <summary>
        /// With the zoom on "Auto": the map type's deepest level, one above it or two above it.
        /// </summary>
        public List<string> ScaleValues { get; } = new List<string> { "Low Detail", "Medium Detail", "High Detail" };
        public List<string> MapScaleTypes { get; } = new List<string> { "Auto", "Manual" };

        /// <summary>
        /// The map shown on the home page (Google), then the installed map types by their ids.
        /// </summary>
        public List<string> MapTypes => Enum.GetNames(typeof(Common.Common.MapType))
            .Concat(MapPlugin.InstalledMapTypes().Select(m => m.Id.ToString())).ToList();

        public List<string> Printers => NSPrinter.PrinterNames.ToList();

        public string OrientationSelection { get => _orientation; set => SetProperty(ref _orientation, value); }

        public string OverlapSelection { get => _overlap; set => SetProperty(ref _overlap, value); }

        public string PageLayoutSelection { get => _pageLayout; set => SetProperty(ref _pageLayout, value); }
        public string ZoomSelection { get => _zoom; set => SetProperty(ref _zoom, value); }
        public string ScaleSelection { get => _scale; set => SetProperty(ref _scale, value); }
        public string MapScaleSelection { get; set; }
        public Common.Common.MapType? MapType { get => _mapType; set => SetProperty(ref _mapType, value); }

        /// <summary>
        /// The folder of the printer folder printed to; none for the printer folder itself.
        /// </summary>
        public string SelectedPrinter { get; set; }

        public bool PrintSpots { get; set; }
        public bool ShowGlobalGrid { get; set; }
        public bool ShowPageBoundaries { get => _showPageBoundaries; set => SetProperty(ref _showPageBoundaries, value); }
        public bool PrintToScale { get => _printToScale; set => SetProperty(ref _printToScale, value); }

        /// <summary>
        /// The percentage printed.
        /// </summary>
        public int PrintProgress
        {
            get => _printProgress;
            set => SetProperty(ref _printProgress, value);
        }

        public int CurrentPage { get; set; }
        public int TotalPages { get; set; }

        /// <summary>
        /// The area to print, in degrees.
        /// </summary>
        public (double North, double West, double South, double East) PrintArea { get => _printArea; set => SetProperty(ref _printArea, value); }

        /// <summary>
        /// The printer's paper, in points, as the page setup gives it.
        /// </summary>
        public CGSize PaperSize { get; set; } = NSPrintInfo.SharedPrintInfo.PaperSize;

        /// <summary>
        /// The size of a page's image, a pixel a point of the paper, in the orientation chosen.
        /// </summary>
        public (double Width, double Height) PageSize
        {
            get
            {
                double small = Math.Min(PaperSize.Width, PaperSize.Height), large = Math.Max(PaperSize.Width, PaperSize.Height);
                return OrientationSelection == "Landscape" ? (large, small) : (small, large);
            }
        }

        /// <summary>
        /// The map type printed: for Google the home page's, else the first installed.
        /// </summary>
        public int MapTypeId => MapType != null && MapType != Common.Common.MapType.Google ? (int)MapType
            : StaticDataNew.Map?.MapTypeId > 0 ? StaticDataNew.Map.MapTypeId : MapPlugin.InstalledMapTypeIds.FirstOrDefault();

        /// <summary>
        /// The level of detail of the pages: the zoom chosen, else the scale's level.
        /// </summary>
        public int Level
        {
            get
            {
                if (int.TryParse(ZoomSelection, out var level))
                    return level;
                var mapType = App.Resolve<IMapTypeService>().GetMapType(MapTypeId);
                if (mapType == null)
                    return 0;
                return Math.Max(mapType.MinLevelOfDetail, mapType.MaxLevelOfDetail - 2 + Math.Max(0, ScaleValues.IndexOf(ScaleSelection)));
            }
        }

        /// <summary>
        /// The pages of the print area at the level, in pixels of that level: "Print Page" covers
        /// the area with pages of the page size that overlap as chosen; "Print Image" takes one
        /// page centred on the area, of the page size when printed to scale, else of the area
        /// fitted to the page.
        /// </summary>
        public List<PixelRect> PrintBoxes()
        {
            var level = Level;
            var (left, top) = GoogleMaps.LatLonToPixel(PrintArea.North, PrintArea.West, level);
            var (right, bottom) = GoogleMaps.LatLonToPixel(PrintArea.South, PrintArea.East, level);
            var (width, height) = PageSize;
            var step = 1 - int.Parse(OverlapSelection ?? "0") / 100.0;
            int columns = 1, rows = 1;
            if (PageLayoutSelection == "Print Image")
            {
                var fit = PrintToScale ? 1 : Math.Max((right - left) / width, (bottom - top) / height);
                (width, height) = (width * fit, height * fit);
            }
            else
            {
                columns = Math.Max(1, (int)Math.Ceiling((right - left - width) / (width * step)) + 1);
                rows = Math.Max(1, (int)Math.Ceiling((bottom - top - height) / (height * step)) + 1);
            }

            var x0 = (left + right - width - (columns - 1) * width * step) / 2;
            var y0 = (top + bottom - height - (rows - 1) * height * step) / 2;
            var boxes = new List<PixelRect>();
            for (int row = 0; row < rows; row++)
                for (int column = 0; column < columns; column++)
                {
                    double x = x0 + column * width * step, y = y0 + row * height * step;
                    boxes.Add(new PixelRect(new PixelPoint(x, y + height, level), new PixelPoint(x + width, y, level)));
                }
            return boxes;
        }
    }
}
