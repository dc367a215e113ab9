using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Request paramter for the Create Task WCF service
    /// <para>Used to create a Note in the system</para>
    /// </summary>
    public class CreateTaskRequest
    {
        /// <summary>
        /// Represents CreatedBy
        /// </summary>
        public string CreatedBy { get; set; }
        
        /// <summary>
        /// Represents CustomerIds
        /// </summary>
        public List<Guid> CustomerIds { get; set; }

        /// <summary>
        /// Represents DueDate
        /// </summary>
        public DateTime DueDate { get; set; }

        /// <summary>
        /// Represents IsLocalToApp
        /// </summary>
        public bool IsLocalToApp { get; set; }

        /// <summary>
        /// Represents NoteCategories
        /// </summary>
        public NoteCategory[] NoteCategories { get; set; }

        /// <summary>
        /// Represents NoteId
        /// </summary>
        public Guid NoteId { get; set; }

        /// <summary>
        /// Represents RowVersion
        /// </summary>
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Represents TaskStateType
        /// </summary>
        public TaskStateTypes TaskStateType { get; set; }

        /// <summary>
        /// Represents TemplateId
        /// </summary>
        public Guid TemplateId { get; set; }

        /// <summary>
        /// Represents Text
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Represents Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Represents WorkflowRowVersion
        /// </summary>
        public byte[] WorkflowRowVersion { get; set; }
    }
}
