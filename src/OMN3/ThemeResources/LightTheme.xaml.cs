/*
 * Resource dictionary built from its XAML; ThemeManager installs it for light.
 */
using Xamarin.Forms;

namespace OMN3.ThemeResources
{
    public partial class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            InitializeComponent();
        }
    }
}
