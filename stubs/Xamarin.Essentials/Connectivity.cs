// Stands in for Xamarin.Essentials 1.8.1: Connectivity, NetworkAccess, ConnectionProfile and
// ConnectivityChangedEventArgs. The phone has the internet over WiFi until the host says otherwise
// with Connectivity.SetNetworkAccess.
using System;
using System.Collections.Generic;
using System.Linq;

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

        /// <summary>The connections in use.</summary>
        public static IEnumerable<ConnectionProfile> ConnectionProfiles =>
            networkAccess == NetworkAccess.None ? Enumerable.Empty<ConnectionProfile>() : new[] { ConnectionProfile.WiFi };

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
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access, ConnectionProfiles));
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

    public enum ConnectionProfile
    {
        Unknown = 0,
        Bluetooth = 1,
        Cellular = 2,
        Ethernet = 3,
        WiFi = 4
    }

    /// <summary>
    /// The network state after a change.
    /// </summary>
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access, IEnumerable<ConnectionProfile> connectionProfiles)
        {
            NetworkAccess = access;
            ConnectionProfiles = connectionProfiles;
        }

        public NetworkAccess NetworkAccess { get; }

        public IEnumerable<ConnectionProfile> ConnectionProfiles { get; }

        public override string ToString() =>
            $"{nameof(NetworkAccess)}: {NetworkAccess}, " +
            $"{nameof(ConnectionProfiles)}: [{string.Join(", ", ConnectionProfiles)}]";
    }
}
