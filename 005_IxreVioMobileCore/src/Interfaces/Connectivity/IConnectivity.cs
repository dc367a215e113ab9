/*
 * A single read-only flag that callers poll for network connectivity.
 */
namespace IxreVio.MobileCore.Interfaces.Connectivity
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}
