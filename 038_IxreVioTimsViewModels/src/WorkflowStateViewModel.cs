/*
 * Wraps a cylinder workflow state as a list row that can be marked as a favorite, copying its
 * description and state into settable properties. Rows are ordered first by the base comparison
 * and then by state text.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.ViewModels
{
	public class WorkflowStateViewModel : FavoriteViewModel
	{
		#region Constructors

		public WorkflowStateViewModel(CylinderWorkflowState workflowState)
		{
			CylinderWorkflowState = workflowState;
			Description = CylinderWorkflowState.Description;
			State = CylinderWorkflowState.State;
		}

		#endregion Constructors

		#region Properties

		public CylinderWorkflowState CylinderWorkflowState { get; }

		public string Description { get; set; }

		public string State { get; set; }

		#endregion Properties

		public override int CompareTo(object obj)
		{
			var result = base.CompareTo(obj);

			if (result == 0)
			{
				var foundWorkflowState = (WorkflowStateViewModel)obj;

				// Ties in the base comparison fall back to culture-sensitive ordering of State, so
				// state "A" sorts before "B".
				result = string.Compare(State, foundWorkflowState.State, StringComparison.CurrentCulture);
			}

			return result;
		}
	}
}
