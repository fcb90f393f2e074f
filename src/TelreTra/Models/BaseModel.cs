/*
 * Gives models property-change notification: each helper ends in RaisePropertyChanged, which calls
 * the subscribed handlers with the given property name, and SetProperty adds an equality check so
 * an unchanged value raises nothing.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TelreTra.Models
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Reading the event into a local first means a handler unsubscribed after the null
            // check is still a valid delegate when called.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
            => RaisePropertyChanged(propertyName);

        /// <summary>
        /// Stores the value and raises PropertyChanged, unless the field already holds it.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Uses the default comparer for T, so for reference types without an Equals override
            // only the same instance counts as equal.
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NotifyPropertyChanged(string propName)
            => RaisePropertyChanged(propName);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BaseModel() { }
    }
}
