using Xamarin.Forms;

namespace OMN3.UI
{
    /// <summary>
    /// The navigation of the app's base page, which the editor pages share; set once.
    /// </summary>
    public static class Patterns
    {
        public static INavigation BasePage { get; set; }
    }
}
