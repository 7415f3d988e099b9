// Stands in for Xamarin.Essentials 1.8.1: Connectivity, NetworkAccess and
// ConnectivityChangedEventArgs. The phone has the internet until the host says otherwise with
// Connectivity.SetNetworkAccess.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The phone's network state and its changes.
    /// </summary>
    public static class Connectivity
    {
        static NetworkAccess networkAccess = NetworkAccess.Internet;

        /// <summary>The current network access.</summary>
        public static NetworkAccess NetworkAccess => networkAccess;

        /// <summary>Raised when the network access changes.</summary>
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// For the host (the app never calls it): the network comes or goes. Raises
        /// ConnectivityChanged when the access changes, as the phone does.
        /// </summary>
        public static void SetNetworkAccess(NetworkAccess access)
        {
            if (access == networkAccess)
                return;

            networkAccess = access;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
        }
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    /// <summary>
    /// The network state after a change.
    /// </summary>
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }
}
