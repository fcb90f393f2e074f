using OMN2Core.GPX.GPX11;

namespace OMN3.ViewModels
{
    /// <summary>
    /// The state of the page that downloads a web page.
    /// </summary>
    public class DownloadWebpageViewModel : BaseViewModel
    {
    }
}
