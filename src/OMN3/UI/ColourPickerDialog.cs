using System;
using System.Linq;
using Xamarin.Forms;

namespace OMN3.UI
{
    /// <summary>
    /// A page that asks for a colour; the chosen colour goes to the handler given, then the page
    /// closes. Cancel closes it without a colour.
    /// </summary>
    public class ColourPickerDialog : ContentPage
    {
        public ColourPickerDialog(EventHandler<ColorEventArgs> aColorSelected)
        {
            var colorPicker = new ColorPickerView();
            var cancel = new Button { Text = "Cancel" };

            colorPicker.ColorChanged += async (s, e) =>
            {
                aColorSelected(this, e);
                await Close();
            };
            cancel.Clicked += async (s, e) => await Close();

            Title = "Colour";
            Content = new StackLayout { Children = { colorPicker, cancel } };
        }

        private System.Threading.Tasks.Task Close()
        {
            return Navigation.ModalStack.Contains(this) ? Navigation.PopModalAsync() : Navigation.PopAsync();
        }
    }
}
