/*
 * Resource dictionary built from its XAML; ThemeManager installs it for dark.
 */
using Xamarin.Forms;

namespace OMN3.ThemeResources
{
    public partial class DarkTheme : ResourceDictionary
    {
        public DarkTheme()
        {
            InitializeComponent();
        }
    }
}
