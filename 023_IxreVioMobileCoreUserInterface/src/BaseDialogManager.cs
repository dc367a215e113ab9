/*
 * Shows a loading dialog while an awaited task runs and hides it whether the task succeeds or
 * throws, then returns the task's result.
 */
using System;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.IocService;

namespace IxreVio.MobileCore.UserInterface
{
    public abstract class BaseDialogManager
    {
        private readonly LazyDependency<IUserDialogs> mUserDialogs = new LazyDependency<IUserDialogs>();
        
        protected IUserDialogs UserDialogs => mUserDialogs.Value;

        public async Task<TResult> AwaitTask<TResult>(Func<Task<TResult>> taskFunction, string loadingMessage)
        {
            // The task starts before the dialog shows, so a synchronous throw from taskFunction
            // never displays it.
            var task = taskFunction().ConfigureAwait(false);

            UserDialogs.ShowLoading(loadingMessage);

            try
            {
                var result = await task;

                return result;
            }
            finally
            {
                UserDialogs.HideLoading();
            }
        }
    }
}
