using IxreVio.MobileCore.Interfaces.MobileService;

namespace IxreVio.Tims.MobileService.Contracts
{
    /// <summary>
    /// The Tims mobile service factory: hands out the adapter (an IMobileServiceAdapter) for the
    /// service version in use.
    /// </summary>
    public interface IMobileServiceFactory : IBaseTimsMobileServiceFactory
    {
    }
}
