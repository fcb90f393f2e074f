using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ALVATIA.Map
{
    /// <summary>
    /// A GPX element that tells its GPX when one of its values changes.
    /// </summary>
    public abstract class NotifyingElement : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
