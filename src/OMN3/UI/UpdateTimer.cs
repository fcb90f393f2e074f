using System;
using Xamarin.Forms;

namespace OMN3.UI
{
    /// <summary>
    /// Raises Tick every Interval while it is enabled; enabling it starts it.
    /// </summary>
    public class UpdateTimer : View
    {
        public TimeSpan Interval { get; set; } = TimeSpan.FromSeconds(1);

        public event EventHandler Tick;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(IsEnabled) && IsEnabled)
                Device.StartTimer(Interval, () =>
                {
                    Tick?.Invoke(this, EventArgs.Empty);
                    return IsEnabled;
                });
        }
    }
}
