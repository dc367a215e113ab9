/*
 * Lists the kinds of entry recorded in a sales pipeline account's history, each with a Description
 * text. The kinds are workflow creation and state changes, workflow task events, and contact with
 * the account by phone, email or site visit.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum SalesPipelineAccountHistoryEntryType
    {
        [Description("Unknown")]
        Unknown,

        [Description("Workflow Created")]
        WorkflowCreated,

        [Description("Workflow Changed")]
        WorkflowStateChanged,

        [Description("Workflow Task Manually Created")]
        TaskWorkflowManualTaskCreated,

        [Description("Workflow Task Completed")]
        TaskWorkflowTaskCompleted,

        [Description("Workflow Task Dismissed")]
        TaskWorkflowTaskDismissed,

        [Description("Phone call")]
        AccountCalled,

        [Description("Email")]
        AccountEmailed,

        [Description("Site Visit")]
        AccountVisited
    }
}
