/*
 * Names one cylinder workflow and maps each string key to a list of workflow states; Transitions
 * is null until assigned.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    public class CylinderWorkflow
    {
        public string Description { get; set; }

        public Dictionary<string, List<CylinderWorkflowState>> Transitions { get; set; }
    }
}
