/*
 * A customer note with title, text, categories, task state, and flags for showing it in the app
 * and printing it on receipts. CreatedOnDate and LastModifiedDate are nullable while DueDate is
 * not, so a new note's DueDate starts at DateTime.MinValue. RowVersion and WorkflowRowVersion are
 * plain byte arrays that stay null until assigned.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models
{
    public class Note
    {
        #region Constructors
        public Note()
        {
            // Starts with an empty list so categories can be added straight away. The public
            // setter can still replace it, including with null.
            Categories = new List<NoteCategory>();
        }
        #endregion

        #region Property Definitions
        public List<NoteCategory> Categories { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedOnDate { get; set; }
        public Guid CustomerId { get; set; }
        public DateTime DueDate { get; set; }
        public bool IsBulkGasInstallationNote { get; set; }
        public bool IsLocalToApp { get; set; }
        public bool IsQaReviewNote { get; set; }
        public DateTime? LastModifiedDate { get; set; }
        public Guid NoteId { get; set; }
        public bool PrintOnMobileReceipt { get; set; }
        public byte[] RowVersion { get; set; }
        public bool ShowOnMobileApplication { get; set; }
        public TaskStateTypes TaskStateType { get; set; }
        public Guid TemplateId { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public byte[] WorkflowRowVersion { get; set; }
        #endregion
    }
}
