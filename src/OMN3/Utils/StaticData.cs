using System.Net.NetworkInformation;

namespace OMN3.Utils
{
    public static class StaticData
    {
        /// <summary>
        /// True when a network connection is up.
        /// </summary>
        public static bool NetworkIsAvailable => NetworkInterface.GetIsNetworkAvailable();
    }
}
