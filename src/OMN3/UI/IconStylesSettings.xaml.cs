using System;
using System.ComponentModel;
using OMN3.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using OMN3.ViewModels;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IconStylesSettings : ContentPage
    {
        /// <summary>
        /// Private with no other constructor shown, so this page cannot be created from outside the
        /// class.
        /// </summary>
        private IconStylesSettings()
        {
            InitializeComponent();
                    }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }
        
        
        private async void WpIconCellTapped(object sender, EventArgs e)
        {

        }
      
        private async void RtptIconCellTapped(object sender, EventArgs e)
        {
          
        }
           
        private async void TkptIconCellTapped(object sender, EventArgs e)
        {

        }


        private void RtptNoIconToggled(object sender, ToggledEventArgs e)
        {
           
        }

        private void TkptNoIconToggled(object sender, ToggledEventArgs e)
        {

        }

        /// <summary>
        /// TryParse uses the current culture, so "1,5" parses in some locales and not others; on
        /// failure num stays 0.
        /// </summary>
        private void TxtDistanceUnfocussed(object sender, EventArgs e)
        {
            double num = 0;
            if (double.TryParse(((Entry)sender).Text, out num))
            {
            }
            else
            {
               
            }
        }

        /// <summary>
        /// Every property change of the observed object triggers a full UpdateUI refresh, whatever
        /// the property name.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
         



            UpdateUI();
        }

        /// <summary>
        /// Icon style and line style pickers are filled separately so each can list its own set of
        /// choices.
        /// </summary>
        private void FillIconStylePicker(Picker picker)
        {
          
        }

        private void FillLineStylePicker(Picker picker)
        {
          
        }

        private void UpdateUI()
        {
        }


        private void wpStylePicker_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

       

        private void rtptPicker_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void rtptLinePicker_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void tkptPicker_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void tkptLinePicker_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
