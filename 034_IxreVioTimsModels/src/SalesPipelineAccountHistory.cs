/*
 * One entry in an account's sales pipeline history: its entry type and event date, the user, and
 * an optional contact. It also holds an optional note id, title and data, an interaction id, and
 * the workflow definition and state descriptions.
 */
using System;

using IxreVio.MobileCore.Models;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class SalesPipelineAccountHistory
    {
        public CustomerContact Contact { get; set; }

        public Guid? CustomerInterationId { get; set; }

        public DateTime EventDate { get; set; }

        public string NoteData { get; set; }

        public Guid? NoteId { get; set; }

        public string NoteTitle { get; set; }

        public SalesPipelineAccountHistoryEntryType SalesPipelineAccountHistoryEntryType { get; set; }

        public string Username { get; set; }

        public string WorkflowDefinitionDescription { get; set; }

        public string WorkflowStateDescription { get; set; }
    }
}
