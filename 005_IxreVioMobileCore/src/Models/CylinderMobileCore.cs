/*
 * Holds a cylinder's status, ownership type, owner name parts and workflow state, plus a customer
 * code and a separate owning customer code.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models
{
    public class CylinderMobileCore
    {
        public string CustomerCode { get; set; }
        public CylinderStatusType CylinderStatus { get; set; }
        public string OwnerFirstName { get; set; }
        public string OwnerLastName { get; set; }
        public string OwnerMiddleName { get; set; }
        public CylinderOwnershipTypes OwnershipType { get; set; }
        public string OwningCustomerCode { get; set; }
        /// <summary>
        /// WorkflowState starts out null; CylinderWorkflowState.Default() can supply a placeholder.
        /// </summary>
        public CylinderWorkflowState WorkflowState { get; set; }
    }
}
