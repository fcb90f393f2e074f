/*
 * Quick icon picker that answers through MessagingCenter, with sender "iconSelected", and then
 * pops itself. A tapped icon goes out as message "iconSelected", clearing sends that same message
 * with null, and the more button sends null under "MOREICONS"; cancelling sends nothing.
 */
using System;
using System.CodeDom.Compiler;
using OMN3.Services;
using OMN3.UI;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Icons : ContentPage
    {
        public Icons(RouteEditingIconOption option)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
        }


        private void IconTapped(object sender, ItemTappedEventArgs e)
        {
            // Sends null when the tapped item is not a MelvatraIcon, which listeners cannot tell from a
            // cleared icon.
            var rIcon = e.Item as MelvatraIcon;

            MessagingCenter.Send("iconSelected", "iconSelected", rIcon);
            
            Close();
        }

        public void ClearIconClicked(object sender, EventArgs e)
        {
            MessagingCenter.Send<string, MelvatraIcon>("iconSelected", "iconSelected", null);

            Close();
        }

        public void MoreClicked(object sender, EventArgs e)
        {
            // Listeners tell this apart from a clear by the message name, since both carry null.
            MessagingCenter.Send<string, MelvatraIcon>("iconSelected", "MOREICONS", null);

            Close();
        }


        public void OnCancel(object sender, EventArgs e)
        {
            Close();
        }

        public void Close()
        {
            Navigation.PopAsync();
        }
    }
}
