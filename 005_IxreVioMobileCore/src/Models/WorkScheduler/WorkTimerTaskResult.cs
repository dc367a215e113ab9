/*
 * Outcome of a work timer callback, carrying one flag, NeedToReexecuteWithConnectivity.
 */
namespace IxreVio.MobileCore.Models.WorkScheduler
{
    public class WorkTimerTaskResult
    {
        public bool NeedToReexecuteWithConnectivity { get; set; }
    }
}
