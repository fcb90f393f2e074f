using System.Threading.Tasks;
using OMN3.CoreWindows;
using OMN3.Services;
using OMN3.UI;
using TelreTra.Interfaces.CoreWindows;

namespace OMN3
{
    public partial class App
    {
        /// <summary>
        /// Opens the icon manager's window to manage the icons.
        /// </summary>
        public static Task ShowIconManagerAsync() => Resolve<IIconManagerWindow>().Show(SelectCommandEnum.None);

        /// <summary>
        /// Opens the icon manager's window to choose an icon for aSelectCommand (Return: for the
        /// caller, e.g. a default icon of the settings); the task gives the icon chosen.
        /// </summary>
        public static Task<MelvatraIcon> SelectIconAsync(SelectCommandEnum aSelectCommand) => ((IconManagerWindow)Resolve<IIconManagerWindow>()).ShowAsync(aSelectCommand);
    }
}
