/*
 * Contract for dispatching work either to the main thread or onto a background thread.
 */
using System;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.Interfaces.ThreadCoordinator
{
    public interface IThreadCoordinator
    {
        void BeginInvokeOnMainThread(Action action);

        Task BeginInvokeOnBackgroundThread(Task task);
    }
}
