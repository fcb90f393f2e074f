using System;
using System.IO;
using System.Threading.Tasks;
using OMN3.Const;
using OMN3.Interfaces;
using OMN3.macOS.Map;
using OMN3.Utils;
using OMN3.ViewModels.MyMaps;
using SkiaSharp;
using TelreTra.Interfaces;
using Xamarin.Essentials;

namespace OMN3.Services
{
    /// <summary>
    /// Controls the print preview and its visibility.
    /// </summary>
    public class PrintService : IPrintService
    {
        private bool isVisible;
        private PrintingViewModel printingViewModel;

        /// <summary>
        /// async void: callers cannot await the reset or observe its exceptions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async void Reset()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async void Refresh()
        {
        }

        /// <summary>
        /// The parameter shadows the field, so the field must be written as this.isVisible.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetVisible(bool isVisible)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PrintService()
        {
            printingViewModel = new PrintingViewModel(this);
        }

        public PrintingViewModel PrintingVM => printingViewModel;

        /// <summary>
        /// Prints the area GridGraph holds, of the map shown, as one page in the orientation chosen:
        /// the page is written as a PNG to the printer chosen each time it is drawn.
        /// </summary>
        public void PrintMap(Action<int, int> callback)
        {
            var folder = Path.Combine(Preferences.Get(Settings.PrinterFolder, ""), printingViewModel.SelectedPrinter ?? "");
            Directory.CreateDirectory(folder);
            var dimensions = printingViewModel.OrientationSelection == "Landscape" ? new double[] { 1920, 1200 } : new double[] { 1200, 1920 };
            var mapTypeId = StaticDataNew.Map.MapTypeId;
            App.LogoImage = new MemoryStream(App.Resolve<IDatabaseService>().GetCartographerLogoAsync(mapTypeId).Result ?? new byte[0]);
            printingViewModel.TotalPages = 1;

            MapImage image = null;
            image = new MapImage((page, tiles) =>
            {
                using (var file = File.Create(Path.Combine(folder, $"page{page}.png")))
                    image.Bitmap.Encode(file, SKEncodedImageFormat.Png, 100);
                callback(page, 100 * page / printingViewModel.TotalPages);
            }, 1);
            image.BuildBitmap(mapTypeId, printingViewModel.PrintSpots, printingViewModel.ShowGlobalGrid, printingViewModel.ShowGlobalGrid,
                dimensions, null).Wait();
        }

        public void EnableKRT2Printer()
        {
            Task.Run(() => PrintMap((page, progress) => printingViewModel.PrintProgress = progress));
        }
    }
}
