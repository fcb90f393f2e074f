using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microsoft.AppCenter.Crashes;
using OMN3.ViewModels;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Subscription : ContentPage
    {
        // Constructor
        public Subscription()
        {
            // The page shows the account and the subscriptions of the settings.
            InitializeComponent();
            BindingContext = App.SharedApp?.SettingsVM;

            }


        async void SyncSubscriptionsClicked(object sender, EventArgs e)
        {
            await ((SettingsViewModel)BindingContext).SyncSubscriptionsAsync();
        }

        /// <summary>
        /// The account is signed in through the sign-in window.
        /// </summary>
        void SignInClicked(object sender, EventArgs e)
        {
            DeviceEventManager.RaiseSwitchPageEvent(this, "Login");
        }

        void Handler(double aPct, string aMessage)
        {

        }
}
}
