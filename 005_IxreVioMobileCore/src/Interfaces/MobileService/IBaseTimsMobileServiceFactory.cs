/*
 * Returns an adapter for a given TimsMobileServiceVersion and can destroy an adapter.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Interfaces.MobileService
{
    public interface IBaseTimsMobileServiceFactory
    {
        void DestroyAdapter();

        IBaseTimsMobileServiceAdapter GetAdapter(TimsMobileServiceVersion version);
    }
}
