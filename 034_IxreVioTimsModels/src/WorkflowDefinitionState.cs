/*
 * Identifies one state within a workflow definition by two Guids, with an int status id and a
 * description.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class WorkflowDefinitionState
    {
        public string StateDescription { get; set; }

        public int StatusId { get; set; }

        public Guid WorkflowDefinitionId { get; set; }

        public Guid WorkflowStateId { get; set; }
    }
}
