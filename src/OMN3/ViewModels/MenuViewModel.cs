using OMN2Core.GPX.GPX11;

namespace OMN3.ViewModels
{
    /// <summary>
    /// The state of the app's menu.
    /// </summary>
    public class MenuViewModel : BaseViewModel
    {
    }
}
