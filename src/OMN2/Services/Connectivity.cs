using System.Net.NetworkInformation;

namespace OMN2.Services
{
    public static class Connectivity
    {
        /// <summary>
        /// Whether a network connection is up.
        /// </summary>
        public static bool HasInternetConnection => NetworkInterface.GetIsNetworkAvailable();
    }
}
