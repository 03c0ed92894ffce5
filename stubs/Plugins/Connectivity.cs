// Stand-in for Plugin.Connectivity: this machine reaches the backend stand-in over loopback, so it
// counts as connected; the connection types are read from the machine's network interfaces.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// Plugin.Connectivity also has values such as Cellular and Bluetooth; this stub has only these
    /// three.
    /// </summary>
    public enum ConnectionType
    {
        WiFi,
        Desktop,
        Other
    }

    public interface IConnectivity
    {
        bool IsConnected { get; }

        IEnumerable<ConnectionType> ConnectionTypes { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation : IConnectivity
    {
        /// <summary>
        /// Stays true even when ConnectionTypes is empty.
        /// </summary>
        public bool IsConnected => true;

        public IEnumerable<ConnectionType> ConnectionTypes =>
            NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ? ConnectionType.WiFi
                    : n.NetworkInterfaceType == NetworkInterfaceType.Ethernet ? ConnectionType.Desktop
                    : ConnectionType.Other)
                .Distinct()
                .ToList();
    }
}
