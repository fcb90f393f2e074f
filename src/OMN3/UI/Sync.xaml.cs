/*
 * Binds the page to a new SyncViewModel; when the main view is in CEAndroidReadOnly edit mode, it
 * also disables OnlineSwitch and shows Label4.
 */
using OMN3.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sync : ContentPage
    {
        public Sync()
        {
            InitializeComponent();
            BindingContext = new ViewModels.SyncViewModel();
            if (OMN2.View.EditMode.CEAndroidReadOnly == ViewUtils.main.EditMode)
            {
                OnlineSwitch.IsEnabled = false;
                Label4.IsVisible = true;
                Label4.Opacity = 1.0;
            }

        }
    }
}
