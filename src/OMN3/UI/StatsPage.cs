using OMN3.Controls;
using Xamarin.Forms;

namespace OMN3.UI
{
    /// <summary>
    /// The statistics tiles on a page of their own.
    /// </summary>
    public class StatsPage : ContentPage
    {
        public StatsPage()
        {
            Content = new StatsView();
        }
    }
}
