// Stand-in for the Boxy package's BoxyView, which is not served here: a box view with its own edge
// colour.
using Xamarin.Forms;

namespace Boxy
{
    public class BoxyView : BoxView
    {
        public static readonly BindableProperty EdgeColorProperty =
            BindableProperty.Create(nameof(EdgeColor), typeof(Color), typeof(BoxyView), Color.Default);

        public Color EdgeColor
        {
            get => (Color)GetValue(EdgeColorProperty);
            set => SetValue(EdgeColorProperty, value);
        }
    }
}
