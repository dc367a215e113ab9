/*
 * Holds the prospect workflow states as an array that is null until assigned.
 */
namespace IxreVio.Tims.Models
{
    public class ProspectsConfiguration
    {
        public WorkflowDefinitionState[] ProspectWorkflowStates { get; set; }
    }
}
