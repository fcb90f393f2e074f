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
        private readonly INavigation _owner;

        /// <summary>
        /// aOwner is the navigation that shows the page modally, when that is not the page's own.
        /// </summary>
        public ColourPickerDialog(EventHandler<ColorEventArgs> aColorSelected, INavigation aOwner = null)
        {
            _owner = aOwner;
            var colorPicker = new Picker { StyleId = "colourPicker", ItemsSource = ColorPickerView.Colors.Select(c => c.Key).ToList() };
            var cancel = new Button { Text = "Cancel" };

            colorPicker.SelectedIndexChanged += async (s, e) =>
            {
                aColorSelected(this, new ColorEventArgs(ColorPickerView.Colors[colorPicker.SelectedIndex].Value));
                await Close();
            };
            cancel.Clicked += async (s, e) => await Close();

            Title = "Colour";
            Content = new StackLayout { Children = { colorPicker, cancel } };
        }

        private System.Threading.Tasks.Task Close()
        {
            var navigation = _owner ?? Navigation;
            return navigation.ModalStack.Contains(this) ? navigation.PopModalAsync() : navigation.PopAsync();
        }
    }
}
