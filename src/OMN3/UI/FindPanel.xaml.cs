/*
 * A page with no code of its own beyond loading its XAML layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindPanel : ContentPage
    {
        public FindPanel()
        {
            InitializeComponent();
        }
    }
}
