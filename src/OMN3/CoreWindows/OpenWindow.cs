using System.Threading.Tasks;
using OMN3.UI;
using TelreTra.Interfaces.CoreWindows;
using Xamarin.Forms;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// The GPX manager's window: GMView over the open view model. Its messages tell the view
    /// model that the selection changed, or to import or save a file.
    /// </summary>
    public class OpenWindow : CoreWindows, IOpenWindow
    {
        public const string MESSAGE_SELECTED_CHANGED = "SelectedChanged";

        public Task Init()
        {
            Page = Page ?? new ContentPage { Title = "GPX Manager", Content = new GMView { BindingContext = App.SharedApp.OpenVM } };
            return Task.CompletedTask;
        }

        Task IOpenWindow.Show()
        {
            Show();
            return Task.CompletedTask;
        }
    }
}
