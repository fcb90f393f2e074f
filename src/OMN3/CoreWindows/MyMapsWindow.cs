using System.Threading.Tasks;
using OMN3.macOS.Map;
using OMN3.UI;
using OMN3.Utils;
using OMN3.ViewModels;
using TelreTra.Interfaces;
using TelreTra.Interfaces.CoreWindows;
using Xamarin.Forms;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// The map manager's window, showing the ManageMaps page; the coverage its view model sends is
    /// shown on the map.
    /// </summary>
    public class MyMapsWindow : CoreWindows, IMyMapsWindow
    {
        public MyMapsWindow()
        {
            MessagingCenter.Subscribe<ManageMapsViewModel, Coverage>(this, MainPage_Content.SelectedLayer, (sender, coverage) =>
            {
                App.Resolve<IMyMapsService>().SelectedMapCoverage = coverage;
                StaticDataNew.Map?.SpeedRender(false);
            });
        }

        /// <summary>
        /// Shows the window with the lists read afresh.
        /// </summary>
        public Task ShowAsync()
        {
            Page = Page ?? new ManageMaps { BindingContext = new ManageMapsViewModel() };
            ((ManageMapsViewModel)Page.BindingContext).CommandSync.Execute(null);
            Show();
            return Task.CompletedTask;
        }
    }
}
