/*
 * Declares the parameterless calls that fetch configuration and reference data. Five return single
 * configuration objects (application, cylinder, notes, order and prospects), and five return lists
 * (branches, locations, salespeople, territories and trucks). Each wraps its payload in the
 * MobileCore Result type, and none takes an argument, so these signatures express no filtering or
 * scoping.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using ApplicationConfiguration = IxreVio.Tims.Models.ApplicationConfiguration;
using Branch = IxreVio.Tims.Models.Branch;
using CylinderConfiguration = IxreVio.Tims.Models.CylinderConfiguration;
using Location = IxreVio.Tims.Models.Location;
using NotesConfiguration = IxreVio.Tims.Models.NotesConfiguration;
using OrderConfiguration = IxreVio.Tims.Models.OrderConfiguration;
using ProspectsConfiguration = IxreVio.Tims.Models.ProspectsConfiguration;
using Salesperson = IxreVio.Tims.Models.Salesperson;
using Territory = IxreVio.Tims.Models.Territory;
using Truck = IxreVio.Tims.Models.Truck;

namespace IxreVio.Tims.ServiceProxies.Contracts
{
    public interface IConfigurationServiceProxy
    {
        Task<Result<ApplicationConfiguration>> RetrieveApplicationConfiguration();

        Task<Result<List<Branch>>> RetrieveBranches();
        
        Task<Result<CylinderConfiguration>> RetrieveCylinderConfiguration();

        Task<Result<List<Location>>> RetrieveLocations();

        Task<Result<NotesConfiguration>> RetrieveNotesConfiguration();

        Task<Result<OrderConfiguration>> RetrieveOrderConfiguration();

        Task<Result<ProspectsConfiguration>> RetrieveProspectsConfiguration();

        Task<Result<List<Salesperson>>> RetrieveSalespeople();

        Task<Result<List<Territory>>> RetrieveTerritories();

        Task<Result<List<Truck>>> RetrieveTrucks();
    }
}
