/*
 * Declares the configuration calls. Async Retrieve members fetch server configurations and
 * reference lists, and synchronous IsAuthorizedFor members answer permission checks. Cylinder
 * workflow states can be resolved three ways: the defaults, the states of a named workflow, or a
 * named workflow seen from a current state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.PickingTicket;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// Server configurations and reference lists, and what the user's authorizations allow.
	/// </summary>
	public interface IConfigurationManager
	{
		void InitializeUserConfiguration();

		bool IsAuthorizedForCylinderOperations();

		bool IsAuthorizedForLocations();

		bool IsAuthorizedForPhysicalInventory();

		bool IsAuthorizedForTrucks();

		List<CylinderWorkflowState> ResolveCylinderDefaultWorkflowStates();

		List<CylinderWorkflowState> ResolveCylinderWorkflowStates(string workFlow);

		/// <summary>
		/// Unlike the overload above, this one also takes the current state and returns a pair:
		/// Item1 is a single state and Item2 is a list of states.
		/// </summary>
		Tuple<CylinderWorkflowState, List<CylinderWorkflowState>> ResolveCylinderWorkflowStates(string workFlow, CylinderWorkflowState currentState);

		Task<Result<ApplicationConfiguration>> RetrieveApplicationConfiguration();

		Task RetrieveConfigurations();

		Task<Result<CylinderConfiguration>> RetrieveCylinderConfiguration();

		Task<Result<List<Location>>> RetrieveLocations();

		Task<Result<List<Truck>>> RetrieveTrucks();

		Printer TryResolveDefaultPrinter(Branch branch);
	}
}
