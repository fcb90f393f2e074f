using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPanel : ContentPage
    {
        #region Constructors ****************************************************

        /// <summary>
        /// Used as the content of the grid's context popup.
        /// </summary>
        public InfoPanel()
        {
            this.InitializeComponent();
            this.Title = "Information Page";
        }

        #endregion Constructors ****************************************************
    }
}
