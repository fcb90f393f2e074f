using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace OMN2Core.GPX.GPX11
{
    /// <summary>
    /// Shared change-notification base; all three raisers end in the same event.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            OnPropertyChanged(propertyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // Create the OnPropertyChanged method to raise the event 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NotifyPropertyChanged(string propName)
        {
            // Same as OnPropertyChanged but public, so other objects can raise changes on this
            // model.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }
    }
}
