// Stand-in for IconImage of XLabs.Forms (XLabs.Forms.Controls): a Forms image of a file, holding its
// tint Color, that raises Clicked when tapped.
using System;
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
    public class IconImage : Image
    {
        public static readonly BindableProperty FilePathProperty =
            BindableProperty.Create(nameof(FilePath), typeof(string), typeof(IconImage), null,
                propertyChanged: (b, o, n) => ((IconImage)b).Source = n == null ? null : ImageSource.FromFile((string)n));

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(IconImage), Color.Default);

        public IconImage()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Clicked?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(tap);
        }

        public event EventHandler Clicked;

        /// <summary>
        /// The image file; setting it makes the file the image's source.
        /// </summary>
        public string FilePath
        {
            get => (string)GetValue(FilePathProperty);
            set => SetValue(FilePathProperty, value);
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }
    }
}
