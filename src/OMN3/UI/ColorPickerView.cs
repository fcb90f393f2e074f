using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace OMN3.UI
{
    /// <summary>
    /// A list of colours to choose from. Choosing one sets SelectedItem and raises ColorChanged;
    /// OpenColorPicker instead asks for a colour on a ColourPickerDialog and raises the selected
    /// event of what it is for.
    /// </summary>
    public class ColorPickerView : ContentView
    {
        /// <summary>
        /// The colours offered, by name.
        /// </summary>
        public static readonly IReadOnlyList<KeyValuePair<string, Color>> Colors = new List<KeyValuePair<string, Color>>
        {
            new KeyValuePair<string, Color>("Black", Color.Black),
            new KeyValuePair<string, Color>("White", Color.White),
            new KeyValuePair<string, Color>("Grey", Color.Gray),
            new KeyValuePair<string, Color>("Red", Color.Red),
            new KeyValuePair<string, Color>("Orange", Color.Orange),
            new KeyValuePair<string, Color>("Yellow", Color.Yellow),
            new KeyValuePair<string, Color>("Green", Color.Green),
            new KeyValuePair<string, Color>("Cyan", Color.Cyan),
            new KeyValuePair<string, Color>("Blue", Color.Blue),
            new KeyValuePair<string, Color>("Purple", Color.Purple),
            new KeyValuePair<string, Color>("Magenta", Color.Magenta),
            new KeyValuePair<string, Color>("Brown", Color.Brown)
        };

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
            nameof(SelectedItem), typeof(Color), typeof(ColorPickerView), Color.Default, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ColorPickerView)b).ColorChanged?.Invoke(b, new ColorEventArgs((Color)n)));

        private readonly Picker _picker;

        public ColorPickerView()
        {
            _picker = new Picker { ItemsSource = Colors.Select(c => c.Key).ToList() };
            _picker.SelectedIndexChanged += (s, e) =>
            {
                if (_picker.SelectedIndex >= 0)
                    SelectedItem = Colors[_picker.SelectedIndex].Value;
            };
            Content = _picker;
        }

        /// <summary>
        /// The position in Colors of the colour chosen in the list; -1 when none.
        /// </summary>
        public int SelectedIndex
        {
            get => _picker.SelectedIndex;
            set => _picker.SelectedIndex = value;
        }

        public Color SelectedItem
        {
            get => (Color)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public event EventHandler<ColorEventArgs> ColorChanged;

        public event EventHandler<ColorEventArgs> ForegroundColorSelected;

        public event EventHandler<ColorEventArgs> BackgroundColorSelected;

        public event EventHandler<ColorEventArgs> BorderColorSelected;

        public event EventHandler<ColorEventArgs> PolygonFillColorSelected;

        /// <summary>
        /// Shows a ColourPickerDialog; the colour chosen there goes to the selected event of
        /// aColorFor.
        /// </summary>
        public void OpenColorPicker(ColorFor aColorFor)
        {
            var selected = aColorFor switch
            {
                ColorFor.Foreground => ForegroundColorSelected,
                ColorFor.Background => BackgroundColorSelected,
                ColorFor.Border => BorderColorSelected,
                _ => PolygonFillColorSelected
            };
            Navigation.PushModalAsync(new ColourPickerDialog((s, e) => selected?.Invoke(this, e), Navigation));
        }
    }
}
