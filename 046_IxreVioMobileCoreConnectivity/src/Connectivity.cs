/*
 * Implements IConnectivity by reading the connectivity plugin's current state on every IsConnected
 * access.
 */
using IxreVio.MobileCore.Interfaces.Connectivity;
using Plugin.Connectivity;

namespace IxreVio.MobileCore.Connectivity
{
    public class Connectivity : IConnectivity
    {
        public bool IsConnected => CrossConnectivity.Current.IsConnected;
    }
}
