using System.Collections.ObjectModel;
using omn3Functions.Shared.Suppot.DataObject;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TelreTra.Interfaces;

namespace TelreTra.Models
{
    public static class MySubscriptions
    {
        /// <summary>
        /// Only this class assigns it, when it syncs; null until then.
        /// </summary>
        public static ObservableCollection<SubscriptionObject> Subscriptions { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static MySubscriptions() { }

        /// <summary>
        /// Brings the user's subscriptions from the service and keeps them here.
        /// </summary>
        public static async Task SyncAsync(IDatabaseService aDatabaseService, long aUserId)
        {
            await aDatabaseService.SyncSubscriptionsAsync();
            Subscriptions = new ObservableCollection<SubscriptionObject>(await aDatabaseService.GetSubscriptionsAsync(aUserId));
        }
    }
}
