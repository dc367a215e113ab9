/*
 * Fetches each piece of mobile configuration data (application, cylinder, notes, order and
 * prospects settings, plus lists of branches, locations, salespeople, territories and trucks)
 * through one shared call pattern. Each public method wraps a deferred call on TimsMobileService
 * in ApiInvoker.ExecuteApiAction, supplying a typed HandleApiException handler and its own
 * ServiceProxyConstants error value, and returns the resulting Result. The class holds no fields
 * of its own, so the methods are independent and may be called in any order. All of the
 * collaborators come from BaseServiceProxy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.ApiInvoker.Contracts;
using IxreVio.MobileCore.Core;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;

namespace IxreVio.Tims.ServiceProxies
{
    /// <summary>
    /// A service proxy that implements the <see cref="IConfigurationServiceProxy" /> interface functionality
    /// </summary>
    public class ConfigurationServiceProxy : BaseServiceProxy, IConfigurationServiceProxy
    {
        /// <summary>
        /// Retrieves the application configuration
        /// </summary>
        /// <returns>The application configuration.</returns>
        public async Task<Result<ApplicationConfiguration>> RetrieveApplicationConfiguration()
        {
            // The service call is passed as a lambda rather than invoked here, so ExecuteApiAction
            // controls when it runs, alongside the handler and error value. ConfigureAwait(false)
            // lets the continuation resume off the captured context.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveApplicationConfiguration(),
                                                     HandleApiException<ApplicationConfiguration>,
                                                     ServiceProxyConstants.ApplicationConfigurationWebExceptionError).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieves the list of branches.
        /// </summary>
        /// <returns>The list of branches for a company.</returns>
        public async Task<Result<List<Branch>>> RetrieveBranches()
        {
            // HandleApiException's type argument must match the Result payload, List of Branch
            // here, or the method group will not convert to the handler parameter.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveBranches(),
                                                     HandleApiException<List<Branch>>,
                                                     ServiceProxyConstants.RetrieveBranchesWebExceptionError).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieves the cylinder configuration
        /// </summary>
        /// <returns>The cylinder configuration.</returns>
        public async Task<Result<CylinderConfiguration>> RetrieveCylinderConfiguration()
        {
            // Each method passes a different error constant; copying a line without changing it
            // would report failures under another call's error.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveCylinderConfiguration(),
                                                     HandleApiException<CylinderConfiguration>,
                                                     ServiceProxyConstants.CylinderConfigurationWebExceptionError).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieve the location configuration
        /// </summary>
        public async Task<Result<List<Location>>> RetrieveLocations()
        {
            // Unlike its siblings this method has no returns tag, but it follows the same pattern
            // and yields a Result wrapping a List of Location.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveLocations(),
                                                     HandleApiException<List<Location>>,
                                                     ServiceProxyConstants.RetrieveLocationsWebExceptionError).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieves the notes configuration
        /// </summary>
        /// <returns>The notes configuration.</returns>
        public async Task<Result<NotesConfiguration>> RetrieveNotesConfiguration()
        {
            // The awaited Result is returned unchanged; no extra handling of success or failure
            // happens in this method beyond what ExecuteApiAction and the handler do.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveNotesConfiguration(),
                                                     HandleApiException<NotesConfiguration>,
                                                     ServiceProxyConstants.NotesConfigurationWebExceptionError).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieves the order configuration
        /// </summary>
        /// <returns>The order configuration.</returns>
        public async Task<Result<OrderConfiguration>> RetrieveOrderConfiguration()
        {
            // Same delegation as the other configuration methods, with OrderConfiguration as both
            // the service return type and the handler's type argument.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveOrderConfiguration(),
                                                     HandleApiException<OrderConfiguration>,
                                                     ServiceProxyConstants.OrderConfigurationWebExceptionError).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieves the prospects configuration
        /// </summary>
        /// <returns>The prospects configuration.</returns>
        public async Task<Result<ProspectsConfiguration>> RetrieveProspectsConfiguration()
        {
            // Awaiting inside the method rather than returning the task directly keeps the method
            // async, with ConfigureAwait(false) applied to the inner task before it completes.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveProspectsConfiguration(),
                                                     HandleApiException<ProspectsConfiguration>,
                                                     ServiceProxyConstants.ProspectsConfigurationWebExceptionError).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieve all salespeople
        /// </summary>
        /// <returns>The list of salespeople</returns>
        public async Task<Result<List<Salesperson>>> RetrieveSalespeople()
        {
            // The salespeople list comes back as a Result of List of Salesperson, paired with its
            // own web exception error constant.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveSalespeople(),
                                                     HandleApiException<List<Salesperson>>,
                                                     ServiceProxyConstants.RetrieveSalespeopleWebExceptionError).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieve all territories
        /// </summary>
        /// <returns>The list of territories</returns>
        public async Task<Result<List<Territory>>> RetrieveTerritories()
        {
            // The territory lookup relies on the same ExecuteApiAction arguments: a deferred
            // service call, a handler typed to List of Territory, and a distinct error value.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveTerritories(),
                                                     HandleApiException<List<Territory>>,
                                                     ServiceProxyConstants.RetrieveTerritoriesWebExceptionError).ConfigureAwait(false);
        }

        /// <summary>
        /// Retrieve all trucks
        /// </summary>
        /// <returns>The list of trucks</returns>
        public async Task<Result<List<Truck>>> RetrieveTrucks()
        {
            // As the final method, trucks follow the identical pattern, so adding another lookup
            // means repeating these three arguments with matching types and a new error constant.
            return await ApiInvoker.ExecuteApiAction(() => TimsMobileService.RetrieveTrucks(),
                                                     HandleApiException<List<Truck>>,
                                                     ServiceProxyConstants.RetrieveTrucksWebExceptionError).ConfigureAwait(false);
        }
    }
}
