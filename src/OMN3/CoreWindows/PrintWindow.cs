using System.Collections.Generic;
using ALVATIA.Grids;
using OMN3.UI;
using TelreTra.Interfaces;
using Xamarin.Forms;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// The print window, showing the print panel of the program's printer.
    /// </summary>
    public class PrintWindow : CoreWindows, IPrintWindow
    {
        private readonly PrintPanel _panel = new PrintPanel();

        public PrintWindow()
        {
            Page = new ContentPage { Title = "Print", Content = _panel };
        }

        /// <summary>
        /// Fills the panel's choices afresh.
        /// </summary>
        void IPrintWindow.Refresh()
        {
            _panel.Refresh();
            Refresh();
        }

        public List<PixelRect> PrintBoxes()
        {
            return App.rtbPrinter.PrintingVM.PrintBoxes();
        }

        public bool Instantiated()
        {
            return IsVisible;
        }
    }
}
