/*
 * Wraps a WorkflowDefinitionState for list display, exposing its fields as read-only pass-through
 * properties. IsActive is set once at construction and is true when StatusId is zero or above, so
 * a negative status marks the state inactive. AddProspectsDescription returns the same text as
 * StateDescription.
 */
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using System;


namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Class containing view model logic for a workflow definition state
    /// </summary>
    public class WorkFlowDefinitionStateViewModel : BaseViewModel
    {
        #region Constructors

        public WorkFlowDefinitionStateViewModel(WorkflowDefinitionState workFlowDefinitionState)
        {
            WorkFlowDefinitionState = workFlowDefinitionState;
            IsActive = workFlowDefinitionState.StatusId >= 0;
        }

        #endregion

        #region Public Properties

        public string AddProspectsDescription => StateDescription;

        public bool IsActive { get; set; }

        public string StateDescription => WorkFlowDefinitionState.StateDescription;

        public int StatusId => WorkFlowDefinitionState.StatusId;

        public Guid WorkflowDefinitionId => WorkFlowDefinitionState.WorkflowDefinitionId;

        public WorkflowDefinitionState WorkFlowDefinitionState { get; }

        public Guid WorkflowStateId => WorkFlowDefinitionState.WorkflowStateId;

        #endregion

        #region Public Methods

        /// <summary>
        /// Orders by StatusId only when the base comparison ties, and in that case obj must be this
        /// type or the cast throws. Example: statuses 2 and 5 with equal base keys sort 2 first.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var clientCompare = base.CompareTo(obj);
            if (clientCompare == 0)
            {
                var other = (WorkFlowDefinitionStateViewModel)obj;
                return StatusId.CompareTo(other.StatusId);
            }
            return clientCompare;
        }
        #endregion
    }
}
