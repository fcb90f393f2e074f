using System.Threading.Tasks;
using ALVATIA.Models;
using OMN3.Extensions;
using OMN3.Resources;
using OMN3.UI;
using OMN3.ViewModels;
using TelreTra.Interfaces.CoreWindows;
using Xamarin.Forms;
using LineStyle = ALVATIA.Models.LineStyle;

namespace OMN3.CoreWindows
{
    /// <summary>
    /// The waypoint style manager's window: the list of waypoint styles, from which a style is
    /// edited, over the one style manager view model.
    /// </summary>
    public class SMWpWindow : CoreWindows, ISMWpWindow
    {
        Task ISMWpWindow.Show()
        {
            Page = Page ?? new NavigationPage(new IconStyles(RouteEditingIconStyleOption.None)) { Title = AppResources.WpStyleManagerTitle, BindingContext = App.Resolve<SMViewModel>() };
            Show();
            return Task.CompletedTask;
        }

        Task ISMWpWindow.Save() => WpStyle.SaveAsync(App.Resolve<SMViewModel>().CurrentWpStyle);
    }

    /// <summary>
    /// The line style manager's window: the list of line styles, from which a style is edited.
    /// </summary>
    public class SMLineWindow : CoreWindows, ISMLineWindow
    {
        Task ISMLineWindow.Show()
        {
            Page = Page ?? new NavigationPage(new LineStyles(RouteEditingLineStyleOption.None)) { Title = AppResources.LineStyleManagerTitle, BindingContext = App.Resolve<SMViewModel>() };
            Show();
            return Task.CompletedTask;
        }

        Task ISMLineWindow.Save() => LineStyle.SaveAsync(App.Resolve<SMViewModel>().CurrentLineStyle);
    }
}
