using OMN3.Controls;
using Xamarin.Forms;

namespace OMN3.UI
{
    /// <summary>
    /// A second map on a page of its own.
    /// </summary>
    public class SubMapPage : ContentPage
    {
        public SubMapPage()
        {
            Content = new MapControl();
        }
    }
}
