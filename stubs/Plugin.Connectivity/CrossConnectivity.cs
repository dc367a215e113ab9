// Stands in for Plugin.Connectivity (CrossConnectivity, IConnectivity): connected while this machine has a
// network interface up; loopback counts while it is up, as the servers run on 127.0.0.1.
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
	public interface IConnectivity
	{
		bool IsConnected { get; }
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
		public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up);
	}
}
