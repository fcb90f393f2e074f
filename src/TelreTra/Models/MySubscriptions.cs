using System.Collections.ObjectModel;
using omn3Functions.Shared.Suppot.DataObject;
using System.Runtime.CompilerServices;

namespace TelreTra.Models
{
    public static class MySubscriptions
    {
        /// <summary>
        /// Only this class can assign it, and the static constructor never does, so it stays null
        /// until this class sets it.
        /// </summary>
        public static ObservableCollection<SubscriptionObject> Subscriptions { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static MySubscriptions() { }
    }
}
