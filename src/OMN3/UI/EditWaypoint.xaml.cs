using System;
using OMN3.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditWaypoint : ContentPage
    {
        /// <summary>
        /// Edits the name, comment and description of the waypoint its EditWaypointViewModel holds.
        /// </summary>
        public EditWaypoint()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The waypoint gets back what it had, and the page closes.
        /// </summary>
        void OnCancel(object sender, EventArgs e)
        {
            (BindingContext as EditWaypointViewModel)?.Cancel();
            Navigation.PopAsync();
        }
    }
}
