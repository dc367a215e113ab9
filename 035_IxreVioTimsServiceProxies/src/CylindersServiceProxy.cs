namespace IxreVio.Tims.ServiceProxies
{
    using IxreVio.MobileCore.Core;
    using IxreVio.MobileCore.ServiceProxies;
    using IxreVio.Tims.Models;
    using IxreVio.Tims.ServiceProxies.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Implements the data management operations for cylinders. Inherits from the base service proxy, which commonly
    /// used data management operations (e.g. commit, rollback) are handled from.
    /// 
    /// While this is a data management proxy, information specific to the device, operating systems, instances, etc.
    /// should not be stored or cached in this component. They should be retrieved when needed using the
    /// IDeviceSettingsService interface (which has standardized storage across applications through use of the Plugin.Setting NuGet package).
    /// 
    /// Generally speaking, this class adapts the mobile service operations to use the Core.Result model.
    /// </summary>
    public class CylindersServiceProxy : BaseServiceProxy, ICylindersServiceProxy
    {
        #region attachTag
        /// <summary>
        /// Attachs Label Gun NFC with a Stock Cylinder
        /// </summary>
        /// <param name="cylinder"></param>
        /// <returns>Returned the Stock Cylinder associated with a label id.</returns>
        public async Task<Result<Cylinder>> AttachTag(Cylinder cylinder)
        {
            // The service call is passed as a delegate so that it runs inside ExecuteApiAction.
            // Calling it here directly would start the request before the invoker's exception
            // handling applies. ConfigureAwait(false) lets the continuation run off the caller's
            // context, so awaiting this from the UI does not block on it. The same pattern repeats
            // in every method below.
            return await ApiInvoker.ExecuteApiAction(() =>
            {
                // Pairing HandleApiException<Cylinder> with AttachTagWebExceptionError means a tag
                // failure becomes an error result with the attach-specific message. Callers should
                // expect that result rather than a thrown exception.
                return TimsMobileService.AttachTag(cylinder);
            },
            HandleApiException<Cylinder>,
            ServiceProxyConstants.AttachTagWebExceptionError)
            .ConfigureAwait(false);
        }
        #endregion

        #region fill
        /// <summary>
        /// Fills cylinders of qualifying statuses with a gas Item (TIMS).
        /// </summary>
        /// <param name="cylinder">The cylinder to modify.</param>
        /// <returns></returns>
        public async Task<Result<Guid>> Fill(Cylinder cylinder)
        {
            // The Guid result type must match HandleApiException<Guid>. Otherwise the error result
            // would not fit the method's Result type.
            return await ApiInvoker.ExecuteApiAction(() =>
            {
                return TimsMobileService.Fill(cylinder);
            },
            HandleApiException<Guid>,
            ServiceProxyConstants.FillCylinderWebExceptionError)
            .ConfigureAwait(false);
        }
        #endregion

        #region receiveFromVendor
        /// <summary>
        /// Receives a cylinder into stock from a vendor.
        /// </summary>
        /// <param name="cylinder">The cylinder to modify.</param>
        /// <returns></returns>
        public async Task<Result<Guid>> ReceiveFromVendor(Cylinder cylinder)
        {
            return await ApiInvoker.ExecuteApiAction(() =>
            {
                return TimsMobileService.ReceiveFromVendor(cylinder);
            },
            HandleApiException<Guid>,
            ServiceProxyConstants.ReceiveFromVendorWebExceptionError)
            .ConfigureAwait(false);
        }
        #endregion

        #region replenishQuantities
        /// <summary>
        /// Endpoint for fetching the replenish quantities of a given cylinder based 
        /// on a given quantity attached to that cylinder.
        /// </summary>
        /// <param name="request">Request for replenish quantities.</param>
        /// <returns>Successful or failed Result of requesting the quantities.</returns>
        public async Task<Result<List<ReplenishQuantity>>> ReplenishQuantities(Request<ReplenishQuantity> request)
        {
            // The whole request object is forwarded unchanged. Any filtering by cylinder or
            // quantity is left to the service.
            return await ApiInvoker.ExecuteApiAction(() =>
            {
                // The list type in HandleApiException must stay identical to the return type. The
                // error path then yields Result<List<ReplenishQuantity>>.
                return TimsMobileService.ReplenishQuantities(request);
            },
            HandleApiException<List<ReplenishQuantity>>,
            ServiceProxyConstants.ReplenishQuantitiesWebExceptionError)
            .ConfigureAwait(false);
        }
        #endregion

        #region requalify
        /// <summary>
        /// Requalifys cylinders of qualifying statuses with a cylinder requalification Item (TIMS).
        /// </summary>
        /// <param name="cylinder">The cylinder to modify.</param>
        /// <returns></returns>
        public async Task<Result<Guid>> Requalify(Cylinder cylinder)
        {
            return await ApiInvoker.ExecuteApiAction(() =>
            {
                // Requalify has its own error constant, so its failures can be told apart from
                // fill or transition failures.
                return TimsMobileService.Requalify(cylinder);
            },
            HandleApiException<Guid>,
            ServiceProxyConstants.RequalifyWebExceptionError)
            .ConfigureAwait(false);
        }
        #endregion

        #region searchCylinders
        /// <summary>
        /// Searches for cylinders based on the supplied object
        /// If type is 1 then it is searching for Serial #
        /// If type is 0 then it is searching for Tag #
        /// </summary>
        /// <param name="cylinder">can be either serial number or tag number of a cylinder</param>
        /// <returns>Result of a list of Cylinders</returns>
        public async Task<Result<List<Cylinder>>> SearchCylinders(Cylinder cylinder)
        {
            // Failures here report the GetCylinder message, so a search error reads the same as
            // any other cylinder lookup error. Check that constant before giving search a message
            // of its own.
            return await ApiInvoker.ExecuteApiAction(() =>
            {
                // The service receives the cylinder as the search input. Per the summary above,
                // its type picks serial number (1) or tag number (0), so callers must set that
                // type and the matching number.
                return TimsMobileService.SearchCylinders(cylinder);
            },
            HandleApiException<List<Cylinder>>,
            ServiceProxyConstants.GetCylinderWebExceptionError)
            .ConfigureAwait(false);
        }
        #endregion

        #region shipToVendor
        /// <summary>
        /// Ships a cylinder to a vendor.
        /// </summary>
        /// <param name="cylinder">The cylinder to modify.</param>
        /// <returns></returns>
        public async Task<Result<Guid>> ShipToVendor(Cylinder cylinder)
        {
            return await ApiInvoker.ExecuteApiAction(() =>
            {
                // Ship and receive use separate error constants. Keep them apart so the user sees
                // which direction failed.
                return TimsMobileService.ShipToVendor(cylinder);
            },
            HandleApiException<Guid>,
            ServiceProxyConstants.ShipToVendorWebExceptionError)
            .ConfigureAwait(false);
        }
        #endregion

        #region transfer
        /// <summary>
        /// Transfers cylinders of qualifying statuses (TIMS).
        /// </summary>
        /// <param name="cylinder">The cylinder to modify.</param>
        /// <returns></returns>
        public async Task<Result<Guid>> Transfer(Cylinder cylinder)
        {
            return await ApiInvoker.ExecuteApiAction(() =>
            {
                // Transfer returns only a Guid. Callers that need the updated cylinder must fetch
                // it again.
                return TimsMobileService.Transfer(cylinder);
            },
            HandleApiException<Guid>,
            ServiceProxyConstants.TransferWebExceptionError)
            .ConfigureAwait(false);
        }
        #endregion

        #region transition
        /// <summary>
        /// Transitions cylinders of qualifying statuses with a transition Item (TIMS).
        /// </summary>
        /// <param name="cylinder">The cylinder to modify.</param>
        /// <returns></returns>
        public async Task<Result<Guid>> Transition(Cylinder cylinder)
        {
            return await ApiInvoker.ExecuteApiAction(() =>
            {
                // Transition shares the Guid result shape with Fill, Transfer and Requalify, but
                // each reports its own message.
                return TimsMobileService.Transition(cylinder);
            },
            HandleApiException<Guid>,
            ServiceProxyConstants.TransitionWebExceptionError)
            .ConfigureAwait(false);
        }
        #endregion

        #region updateCylinder
        /// <summary>
        /// Updates Cylinders notes
        /// </summary>
        /// <param name="cylinder">The cylinder we are updating</param>
        /// <returns>The cylinder telling us it succeeded</returns>
        public async Task<Result<Cylinder>> UpdateCylinder(Cylinder cylinder)
        {
            return await ApiInvoker.ExecuteApiAction(() =>
            {
                // Unlike the Guid-returning operations, UpdateCylinder gives back a Cylinder, and
                // HandleApiException<Cylinder> keeps the error path typed to match.
                return TimsMobileService.UpdateCylinder(cylinder);
            },
            HandleApiException<Cylinder>,
            ServiceProxyConstants.UpdateCylinderWebExceptionError)
            .ConfigureAwait(false);
        }
        #endregion
    }
}
