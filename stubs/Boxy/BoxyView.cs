// Stand-in for BoxyView of the Boxy control library: a Forms box with an edge colour.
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
