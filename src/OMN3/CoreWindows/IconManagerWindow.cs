using System.Threading.Tasks;
using OMN3.Resources;
using OMN3.Services;
using OMN3.UI;
using OMN3.Utils;
using TelreTra.Interfaces.CoreWindows;
using Xamarin.Forms;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// The icon manager's window, showing the IconManager page; choosing an icon in a select mode
    /// gives it to whoever asked and closes the window.
    /// </summary>
    public class IconManagerWindow : CoreWindows, IIconManagerWindow
    {
        private readonly UI.IconManager _iconPage = new UI.IconManager();
        private TaskCompletionSource<MelvatraIcon> _chosen = new TaskCompletionSource<MelvatraIcon>();

        public IconManagerWindow()
        {
            Page = new NavigationPage(_iconPage) { Title = AppResources.IconManagerTitle };
            _iconPage.IconVM.IconChosen += aIcon =>
            {
                _chosen.TrySetResult(aIcon);
                if (_iconPage.IconVM.SelectedCommandChoice != SelectCommandEnum.None)
                    Close();
            };
        }

        /// <summary>
        /// Shows the window in the select mode; the task gives the icon chosen, null when the window
        /// is shown again before one is.
        /// </summary>
        public Task<MelvatraIcon> ShowAsync(SelectCommandEnum aSelectCommand)
        {
            _chosen.TrySetResult(null);
            _chosen = new TaskCompletionSource<MelvatraIcon>();
            _iconPage.IconVM.SelectedCommandChoice = aSelectCommand;
            StaticDataNew.SelectedIconManagerMode = aSelectCommand;
            _iconPage.IconVM.Refresh();
            Show();
            return _chosen.Task;
        }

        Task IIconManagerWindow.Show(SelectCommandEnum aSelectCommandEnum) => ShowAsync(aSelectCommandEnum);

        /// <summary>
        /// Offers the favourite icons first, for the selected waypoints; More shows them all.
        /// </summary>
        async Task IIconManagerWindow.Show(RouteEditingIconOption aSelectCommandEnum)
        {
            var chosen = ShowAsync(SelectCommandEnum.Waypoints);
            await Page.Navigation.PushAsync(new Icons(aSelectCommandEnum) { BindingContext = _iconPage.IconVM });
            await chosen;
        }

        public void Sync()
        {
            _iconPage.IconVM.Sync();
        }
    }
}
