using IxreVio.MobileCore.Interfaces.MobileService;
using IxreVio.MobileCore.MobileService;
using IxreVio.Tims.MobileService.Contracts;

namespace IxreVio.Tims.MobileService
{
    /// <summary>
    /// Provides methods to interact with the mobile services layer.
    /// </summary>
    public class MobileServiceFactory : BaseTimsMobileServiceFactory, IMobileServiceFactory
    {
        #region Overrides

        /// <summary>
        /// Whether or not to ignore properties with default values when serializing data to JSON.
        /// </summary>
        public override bool DoIgnoreJsonDefaultValues => true;

        /// <summary>
        /// Retrieves version one of the mobile tank services.
        /// </summary>
        /// <returns>Returns version one of the mobile services.</returns>
        protected override IBaseTimsMobileServiceAdapter GetTimsMobileServiceAdapterV1()
        {
            // An empty name is passed as the service key. The adapter is built afresh on each
            // call, wrapping whatever service instance GetService returns for that key.
            return new MobileServiceAdapterV1(GetService<IxreVio.Tims.MobileService.Contracts.IMobileServiceV1>(string.Empty));
        }

        #endregion
    }
}
