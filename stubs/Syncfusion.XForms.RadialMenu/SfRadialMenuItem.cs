// Stand-in for SfRadialMenuItem of Syncfusion's Xamarin radial menu (Syncfusion.XForms.RadialMenu):
// an icon and a text; tapping it runs its Command and closes its menu.
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.RadialMenu
{
    public class SfRadialMenuItem : ContentView
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfRadialMenuItem), null,
                propertyChanged: (b, o, n) => ((SfRadialMenuItem)b)._label.Text = (string)n);

        public static readonly BindableProperty IconSourceProperty =
            BindableProperty.Create(nameof(IconSource), typeof(ImageSource), typeof(SfRadialMenuItem), null,
                propertyChanged: (b, o, n) => ((SfRadialMenuItem)b)._icon.Source = (ImageSource)n);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfRadialMenuItem), null);

        private readonly Image _icon = new Image();
        private readonly Label _label = new Label();

        public SfRadialMenuItem()
        {
            Content = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { _icon, _label } };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // The command always runs with a null parameter: this stub has no
                // CommandParameter, which Syncfusion's item has and passes to its command.
                Command?.Execute(null);
                Menu?.Close();
            };
            GestureRecognizers.Add(tap);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ImageSource IconSource
        {
            get => (ImageSource)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// The tint of the icon.
        /// </summary>
        public Color IconColor { get; set; }

        public Color TextColor
        {
            get => _label.TextColor;
            set => _label.TextColor = value;
        }

        public double IconWidthRequest
        {
            get => _icon.WidthRequest;
            set => _icon.WidthRequest = value;
        }

        public double IconHeightRequest
        {
            get => _icon.HeightRequest;
            set => _icon.HeightRequest = value;
        }

        internal SfRadialMenu Menu { get; set; }
    }
}
