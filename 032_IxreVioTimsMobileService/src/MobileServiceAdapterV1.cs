using IxreVio.MobileCore.Core;
using IxreVio.Tims.MobileService.Contracts;

namespace IxreVio.Tims.MobileService
{
    /// <summary>
    /// Represents the mobile services version 1 adapter.
    /// </summary>
    public partial class MobileServiceAdapterV1 : MobileServiceAdapterBase
    {
        #region Properties

        /// <summary>
        /// The mobile services object to reference for processing data when not processing locally.
        /// </summary>
        private readonly IMobileServiceV1 mMobileServiceV1;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a mobile services V1 object.
        /// </summary>
        public MobileServiceAdapterV1(IMobileServiceV1 service)
        {
            // The service is stored as given, with no null check, so a null service only fails
            // later when an adapter call uses it.
            mMobileServiceV1 = service;
        }

        #endregion
    }
}
