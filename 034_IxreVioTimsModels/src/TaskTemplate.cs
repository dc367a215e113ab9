/*
 * Template for creating a salesperson task, with title, text, type and definition id.
 */
using IxreVio.MobileCore.Models.Enums;
using System;

namespace IxreVio.Tims.Models
{
    public class TaskTemplate
    {
        /// <summary>
        /// Nullable, so null leaves the follow-up offset unset, while 0 is a real value of zero
        /// days.
        /// </summary>
        public int? FollowUpDaysFromCreation { get; set; }
        public Guid TaskDefinitionId { get; set; }
        public string TaskText { get; set; }
        public string TaskTitle { get; set; }
        public SalespersonTaskType TaskType { get; set; }
    }
}
