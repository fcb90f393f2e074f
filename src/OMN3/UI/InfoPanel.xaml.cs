using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPanel : ContentPage
    {
        #region Constructors ****************************************************

        /// <summary>
        /// Used as the content of the grid's context popup, and as the page of the info window:
        /// the selected item's statistics, and its editor.
        /// </summary>
        public InfoPanel()
        {
            this.InitializeComponent();
            this.Title = "Information Page";
        }

        #endregion Constructors ****************************************************

        /// <summary>
        /// Opens the editor of the selected waypoint.
        /// </summary>
        void EditClicked(object sender, System.EventArgs e)
        {
            App.ShowEditWaypoint();
        }
    }
}
