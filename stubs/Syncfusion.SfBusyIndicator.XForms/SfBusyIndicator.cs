// Stand-in for SfBusyIndicator of Syncfusion's Xamarin busy indicator (Syncfusion.SfBusyIndicator.XForms):
// a Forms view that shows, while IsBusy, its title and progress in its animation, theme and colour.
using Xamarin.Forms;

namespace Syncfusion.SfBusyIndicator.XForms
{
    public class SfBusyIndicator : View
    {
        public static readonly BindableProperty IsBusyProperty =
            BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(SfBusyIndicator), false);

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SfBusyIndicator), null);

        public static readonly BindableProperty ProgressValueProperty =
            BindableProperty.Create(nameof(ProgressValue), typeof(double), typeof(SfBusyIndicator), 0.0);

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public double ProgressValue
        {
            get => (double)GetValue(ProgressValueProperty);
            set => SetValue(ProgressValueProperty, value);
        }

        /// <summary>
        /// What it shows while busy: its title and progress.
        /// </summary>
        public string Text => IsBusy ? $"{Title} ({ProgressValue:P0})" : null;

        public bool IsActive { get; set; }

        public AnimationTypes AnimationType { get; set; }

        public double AnimationSpeed { get; set; }

        public VisualTheme VisualTheme { get; set; }

        public Color Foreground { get; set; }
    }

    public enum AnimationTypes
    {
        CircularMaterial
    }

    public enum VisualTheme
    {
        Light,
        Dark
    }
}
