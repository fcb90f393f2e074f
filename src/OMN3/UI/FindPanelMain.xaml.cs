using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindPanelMain : TabbedPage
    {
        public FindPanelMain()
        {
            // Builds the three tabs declared in the XAML: find, grid reference and UTM grid reference.
            InitializeComponent();
        }
    }
}
