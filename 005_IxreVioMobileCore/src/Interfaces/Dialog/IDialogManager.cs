/*
 * Shows action sheets, messages and questions through three Show overloads chosen by argument
 * type. It also hides, reshows and dismisses dialogs.
 */
using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models;

namespace IxreVio.MobileCore.Interfaces.Dialog
{
    public interface IDialogManager
    {
        /// <summary>
        /// Takes a function rather than a running task, so the work begins only when the
        /// implementation invokes it. Its result type passes through unchanged.
        /// </summary>
        Task<TResult> AwaitTask<TResult>(Func<Task<TResult>> TaskFunction, string loadingMessage);

        /// <summary>
        /// Clears and removes all dialogs (including the loading one)
        /// </summary>
        void DismissDialogs();

        void HideDialogs();

        void Show(DialogActionSheet dialogActionSheet);

        void Show(DialogMessage dialogMessage);

        void Show(DialogQuestion dialogQuestion);

        void ShowDialogs();
    }
}
