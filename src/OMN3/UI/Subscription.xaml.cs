using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Subscription : ContentPage
    {
        // Constructor
        public Subscription()
        {
            // The page only builds its XAML controls; the handlers below have empty bodies.
            InitializeComponent();


            }


        void SyncSubscriptionsClicked(object sender, EventArgs e)
        {
            
        }

        void Handler(double aPct, string aMessage)
        {

        }
}
}
