/*
 * Starts unstarted tasks and awaits them, and queues actions onto the UI thread through
 * Xamarin.Forms.
 */
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;
using System;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.ThreadCoordinator
{
    public class ThreadCoordinator : IThreadCoordinator
    {
        public async Task BeginInvokeOnBackgroundThread(Task task)
        {
            // Start throws on a task that is already running or finished, so such tasks are only
            // awaited.
            if (task.Status == TaskStatus.Created)
            {
                task.Start();
            }            
            await task;
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
        }
    }
}
