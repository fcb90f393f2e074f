using Xamarin.Forms;

namespace OMN3.Controls
{
    /// <summary>
    /// The busy indicator shown while the app syncs with the cloud.
    /// </summary>
    public class SyncIndicator : Grid
    {
        public SyncIndicator()
        {
            Children.Add(ActivityIndicator);
        }

        public ActivityIndicator ActivityIndicator { get; } = new ActivityIndicator();
    }
}
