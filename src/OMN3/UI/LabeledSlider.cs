/*
 * Lays out a minimum label, a slider and a maximum label in a horizontal row. Value passes
 * straight through to the slider, and ShowLabels hides or shows both labels together.
 */
using System.Globalization;
using Xamarin.Forms;

namespace OMN3.UI
{
    /// <summary>
    /// A slider with its least and greatest values as labels either side, which can be hidden.
    /// </summary>
    public class LabeledSlider : StackLayout
    {
        private readonly Slider _slider = new Slider { HorizontalOptions = LayoutOptions.FillAndExpand };
        private readonly Label _minimum = new Label();
        private readonly Label _maximum = new Label();

        public LabeledSlider()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(_minimum);
            Children.Add(_slider);
            Children.Add(_maximum);
            // The labels are set only once, from the slider's default range of 0 to 1, formatted
            // in the current culture.
            _minimum.Text = _slider.Minimum.ToString(CultureInfo.CurrentCulture);
            _maximum.Text = _slider.Maximum.ToString(CultureInfo.CurrentCulture);
        }

        public double Value
        {
            get => _slider.Value;
            set => _slider.Value = value;
        }

        public bool ShowLabels
        {
            // Reading only the minimum label is enough because the setter always sets both labels
            // alike.
            get => _minimum.IsVisible;
            set => _minimum.IsVisible = _maximum.IsVisible = value;
        }
    }
}
