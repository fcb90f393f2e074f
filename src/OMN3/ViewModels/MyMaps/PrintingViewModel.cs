using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OMN3.Const;
using OMN3.Interfaces;
using Xamarin.Essentials;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels.MyMaps
{
    /// <summary>
    /// The choices of a print, what is chosen, and how far printing has got.
    /// </summary>
    public class PrintingViewModel : BaseViewModel
    {
        private int _printProgress;

        public PrintingViewModel(IPrintService printing)
        {
            _printing = printing;
        }

        public readonly IPrintService _printing;

        public List<string> Orientations { get; } = new List<string> { "Portrait", "Landscape" };
        public List<string> Overlaps { get; } = new List<string> { "0", "10", "20" };
        public List<string> PageLayouts { get; } = new List<string> { "Print Page", "Print Image" };
        public List<string> ZoomValues { get; } = new List<string> { "Auto", "12", "13", "14", "15", "16", "17", "18" };
        public List<string> ScaleValues { get; } = new List<string> { "Low Detail", "Medium Detail", "High Detail" };
        public List<string> MapScaleTypes { get; } = new List<string> { "Auto", "Manual" };
        public List<string> MapTypes { get; } = Enum.GetNames(typeof(Common.Common.MapType)).ToList();

        /// <summary>
        /// The printer folder's name first, then its folders' names.
        /// </summary>
        public List<string> Printers
        {
            get
            {
                var folder = Preferences.Get(OMN3.Const.Settings.PrinterFolder, "");
                if (!Directory.Exists(folder))
                    return new List<string>();
                return new[] { Path.GetFileName(Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar)) }
                    .Concat(Directory.GetDirectories(folder).Select(Path.GetFileName)).ToList();
            }
        }

        public string OrientationSelection { get; set; }
        public string OverlapSelection { get; set; }
        public string PageLayoutSelection { get; set; }
        public string ZoomSelection { get; set; }
        public string ScaleSelection { get; set; }
        public string MapScaleSelection { get; set; }
        public Common.Common.MapType? MapType { get; set; }

        /// <summary>
        /// The folder of the printer folder printed to; none for the printer folder itself.
        /// </summary>
        public string SelectedPrinter { get; set; }

        public bool PrintSpots { get; set; }
        public bool ShowGlobalGrid { get; set; }
        public bool ShowPageBoundaries { get; set; }
        public bool PrintToScale { get; set; }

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
    }
}
