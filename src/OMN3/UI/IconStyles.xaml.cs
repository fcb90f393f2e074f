/*
 * Icon style list page: tapping any row pushes a new WaypointStyle page, the defaults button
 * pushes IconStylesSettings, and cancelling pops this page off the navigation stack.
 */
using System;
using System.CodeDom.Compiler;
using OMN3.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconStyles : ContentPage
    {
        public IconStyles(RouteEditingIconStyleOption option)
        {
            InitializeComponent();
            
        }
        
        
        
        private void ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The tapped item is not read, so every row opens the same editor.
            Navigation.PushAsync(new WaypointStyle());
        }

        private void DefaultsClicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new IconStylesSettings());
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
