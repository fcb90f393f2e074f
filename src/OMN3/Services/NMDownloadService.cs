using System.Net.Http;
using Microsoft.AppCenter.Analytics;
using ALVATIA.Map;
using Microsoft.AppCenter.Crashes;
using System.Collections.Concurrent;

using Xamarin.Forms;
using OMN3.Services.HostedServices.Mapping;

namespace OMN3.Services
{
    /// <summary>
    /// Hook for download status.
    /// </summary>
    public class NMDownloadService
    {
        /// <summary>
        /// Static, so it can be called without a service instance. Once the queue is worked
        /// through, the installed map types are searched afresh.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void NothingQueuedOrDownloading()
        {
            _ = MapPlugin.SearchForOMapsAsync();
        }

        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NMDownloadService()
        {
        }
    }
}
