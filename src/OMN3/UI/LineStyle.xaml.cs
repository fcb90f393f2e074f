/*
 * Edits the line style held by an SMViewModel binding context; the colour cell pushes a colour
 * picker and cancel pops the page.
 */
using System;
using System.CodeDom.Compiler;
using OMN3.Services;
using OMN3.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using SkiaSharp;

namespace OMN3.UI
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LineStyle : ContentPage
    {
        public LineStyle()
        {
            InitializeComponent();
            
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();
        }

        private void ColorCellTapped(object sender, EventArgs e)
        {
            // The callback casts BindingContext when the colour is picked, so it must still be an
            // SMViewModel then; the picked colour goes through ToColor into LineColor.
            this.Navigation.PushAsync(new ColourPickerDialog((s, a) =>
            {
                ((SMViewModel)BindingContext).LineColor = a.FromColor.ToColor();
            }));
        }

        private void SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }


        /// <summary>
        /// A colour already written to LineColor is not undone by cancelling.
        /// </summary>
        public async void OnCancel(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

       
        private void StylePicker_Unfocused(object sender, FocusEventArgs e)
        {
        }

        
    }
}
