/*
 * Declares a page with validatable location and workflow-state fields and visibility flags for
 * retest date and truck. Its methods load a Location or CylinderWorkflowState and validate and
 * format the retest date.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.ViewModels.Validation;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
	public interface ITransferTransitionRequalifyPageViewModel : IPageViewModel
	{
		bool IsRetestDateVisible { get; }
		bool IsTruckVisible { get; }
		ValidatableObject<string> Location { get; }
		string LocationPrompt { get; }
		ValidatableObject<string> WorkFlowState { get; }

		void Initialize();
		void LoadLocation(Location location);
		void LoadWorkflowState(CylinderWorkflowState workflowState);
		void ValidateAndFormatRetestDate();
	}
}
