// Stand-in for TouchView of XLabs.Forms (XLabs.Forms.Controls): a Forms content view that shows its
// normal background colour and holds the colour for when it is pressed.
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
    public class TouchView : ContentView
    {
        public static readonly BindableProperty NormalBackgroundColorProperty =
            BindableProperty.Create(nameof(NormalBackgroundColor), typeof(Color), typeof(TouchView), Color.Default,
                propertyChanged: (b, o, n) => ((TouchView)b).BackgroundColor = (Color)n);

        public static readonly BindableProperty PressedBackgroundColorProperty =
            BindableProperty.Create(nameof(PressedBackgroundColor), typeof(Color), typeof(TouchView), Color.Default);

        public Color NormalBackgroundColor
        {
            get => (Color)GetValue(NormalBackgroundColorProperty);
            set => SetValue(NormalBackgroundColorProperty, value);
        }

        public Color PressedBackgroundColor
        {
            get => (Color)GetValue(PressedBackgroundColorProperty);
            set => SetValue(PressedBackgroundColorProperty, value);
        }
    }
}
