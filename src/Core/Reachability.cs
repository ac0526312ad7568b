using System;
using System.Net;
using Android.App;
using Android.Net;

namespace cyriLia.Certificati.Core
{
    /// <summary>
    /// Network checks made before talking to the services.
    /// </summary>
    public static class Reachability
    {
        /// <summary>
        /// The kind of the active connection, or NotReachable when there is none.
        /// </summary>
        public static NetworkStatus InternetConnectionStatus()
        {
            var connectivityManager = (ConnectivityManager)Application.Context.GetSystemService(Android.Content.Context.ConnectivityService);
            var networkInfo = connectivityManager.ActiveNetworkInfo;

            if (networkInfo == null || !networkInfo.IsConnected)
            {
                return NetworkStatus.NotReachable;
            }

            return networkInfo.Type == ConnectivityType.Wifi ? NetworkStatus.ReachableViaWiFiNetwork : NetworkStatus.ReachableViaCarrierDataNetwork;
        }

        /// <summary>
        /// True when the host named in the HostName setting resolves to an address.
        /// </summary>
        public static bool IsHostReachable(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                return false;
            }

            try
            {
                return Dns.GetHostAddresses(host.Replace(" ", "")).Length > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
