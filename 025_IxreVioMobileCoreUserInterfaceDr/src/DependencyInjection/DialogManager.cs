/*
 * Shows Android alert dialogs for messages, questions and action sheets, keeping at most one
 * dialog of each kind in static fields that every instance shares. Each public method queues its
 * work with Device.BeginInvokeOnMainThread, so it can be called from any thread and returns before
 * the dialog exists. Each Show overload gets a non-cancelable builder from _GetAlertDialogBuilder.
 * It then wires button callbacks that clear the matching field before running the caller's action,
 * and stores the dialog returned by _CreateAndShowAlertDialog. HideDialogs, ShowDialogs and
 * DismissDialogs act on whatever dialogs those fields still hold.
 */
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.UserInterface.Droid.Extensions;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Droid.DependencyInjection
{
    /// <summary>
    /// Dialog manager
    /// </summary>
    /// <seealso cref="IxreVio.MobileCore.Interfaces.Dialog.IDialogManager" />
    /// <seealso cref="BaseDialogManager" />
    public class DialogManager : BaseDialogManager, IDialogManager
    {
        #region Member Variables
        /// <summary>
        /// Because these fields are static, every DialogManager instance sees the same dialogs. A
        /// field is null when no dialog of that kind is open, and a new Show of the same kind
        /// overwrites its reference.
        /// </summary>
        private static Android.App.AlertDialog mActionSheetDialog;
        private static Android.App.AlertDialog mMessageDialog;
        private static Android.App.AlertDialog mQuestionDialog;
        #endregion

        #region Public Methods
        /// <summary>
        /// Dismisses the dialogs.
        /// </summary>
        public void DismissDialogs()
        {
            // Each open dialog is dismissed, disposed and nulled, so a later ShowDialogs has
            // nothing to redisplay for that kind.
            Device.BeginInvokeOnMainThread(() => {
                if (mMessageDialog != null)
                {
                    mMessageDialog.Dismiss();
                    mMessageDialog.Dispose();
                    mMessageDialog = null;
                }
                if (mQuestionDialog != null)
                {
                    mQuestionDialog.Dismiss();
                    mQuestionDialog.Dispose();
                    mQuestionDialog = null;
                }
                if (mActionSheetDialog != null)
                {
                    mActionSheetDialog.Dismiss();
                    mActionSheetDialog.Dispose();
                    mActionSheetDialog = null;
                }
            });
        }

        /// <summary>
        /// Hides the dialogs.
        /// </summary>
        public void HideDialogs()
        {
            // Hide keeps the dialog objects and their fields, so ShowDialogs can bring them back
            // later, unlike DismissDialogs, which releases them.
            Device.BeginInvokeOnMainThread(() => {
                mMessageDialog?.Hide();
                mQuestionDialog?.Hide();
                mActionSheetDialog?.Hide();
            });
        }

        /// <summary>
        /// Shows the specified dialog action sheet.
        /// </summary>
        /// <param name="dialogActionSheet">The dialog action sheet.</param>
        public void Show(DialogActionSheet dialogActionSheet)
        {
            Device.BeginInvokeOnMainThread(() => {
                var builder = _GetAlertDialogBuilder(dialogActionSheet.Title);

                // Keys are the prompts' list positions, 0 to n-1. When Prompts is null the sheet
                // has no rows.
                int position = 0;
                var promptDictionary = new Dictionary<int, string>();

                if (dialogActionSheet.Prompts != null)
                {
                    // Need to keep track of original array position since the adapter length changes dynamically
                    foreach (var prompt in dialogActionSheet.Prompts)
                    {
                        promptDictionary.Add(position, prompt);
                        position++;
                    }
                }
                // Rows follow the dictionary's insertion order, so the tapped row's index equals
                // its key. For example, with prompts Edit and Delete, tapping Delete gives Which
                // 1.
                var adapter = new ArrayAdapter<string>(CrossCurrentActivity.Current.Activity,
                    Android.Resource.Layout.SimpleListItem1,
                    promptDictionary.Values.ToList());
                builder.SetAdapter(adapter, (sender, args) =>
                {
                    // Picking a row closes the dialog, so the field is cleared before any callback
                    // runs.
                    mActionSheetDialog = null;
                    if (dialogActionSheet.Prompts != null)
                    {
                        // If the delegate is using int values, then trigger the first call back
                        // Otherwise, if the delegate is using strings then retrieve the value from the dictionary
                        // and trigger the second action
                        if (dialogActionSheet.SelectedAction != null)
                        {
                            // SelectedAction takes precedence when both callbacks are set. In the
                            // example above it receives 1, while SelectedActionString would
                            // instead receive Delete.
                            dialogActionSheet.SelectedAction(args.Which);
                        }
                        else if (dialogActionSheet.SelectedActionString != null &&
                            promptDictionary.TryGetValue(args.Which, out string prompt))
                        {
                            dialogActionSheet.SelectedActionString(prompt);
                        }
                    }
                });

                // The builder is non-cancelable, so this fixed-label button is the only way to
                // leave the sheet without picking a row.
                builder.SetNeutralButton("CANCEL", (sender, args) => {
                    mActionSheetDialog = null;
                    dialogActionSheet.CancelledAction?.Invoke();
                });

                mActionSheetDialog = _CreateAndShowAlertDialog(builder);
            });
        }

        /// <summary>
        /// Shows the specified dialog message.
        /// </summary>
        /// <param name="dialogMessage">The dialog message.</param>
        public void Show(DialogMessage dialogMessage)
        {
            Device.BeginInvokeOnMainThread(() => {
                var builder = _GetAlertDialogBuilder(dialogMessage.Title);
                builder.SetMessage(dialogMessage.Message);
                // This is the message dialog's only button, and its upper-cased label comes from
                // ButtonAcceptText.
                builder.SetPositiveButton(dialogMessage.ButtonAcceptText.ToUpper(), (sender, args) => {
                    mMessageDialog = null;
                    dialogMessage.AcceptAction?.Invoke();
                });

                mMessageDialog = _CreateAndShowAlertDialog(builder);
            });
        }

        /// <summary>
        /// Shows the specified dialog question.
        /// </summary>
        /// <param name="dialogQuestion">The dialog question.</param>
        /// <exception cref="Exception">AlertMessageQuestion's must set values for ButtonDeclineText and ButtonAcceptText.
        ///             If a decline button is not needed, then use an AlertMessage</exception>
        public void Show(DialogQuestion dialogQuestion)
        {
            Device.BeginInvokeOnMainThread(() => {
                // The check runs inside the queued work, so the exception is raised on the UI
                // thread rather than reaching the caller of Show.
                if (string.IsNullOrEmpty(dialogQuestion.ButtonDeclineText) || string.IsNullOrEmpty(dialogQuestion.ButtonAcceptText))
                {
                    throw new Exception(
                        "AlertMessageQuestion's must set values for ButtonDeclineText and ButtonAcceptText."
                        + " If a decline button is not needed, then use an AlertMessage");
                }

                var builder = _GetAlertDialogBuilder(dialogQuestion.Title);
                builder.SetMessage(dialogQuestion.Message);

                builder.SetPositiveButton(dialogQuestion.ButtonAcceptText.ToUpper(), (sender, args) => {
                    mQuestionDialog = null;
                    dialogQuestion.AcceptAction?.Invoke();
                });
                // The neutral button is added only when a label is given. Accept and decline are
                // always present, as the check above requires.
                if (!string.IsNullOrEmpty(dialogQuestion.ButtonNeutralText))
                {
                    builder.SetNeutralButton(dialogQuestion.ButtonNeutralText.ToUpper(), (sender, args) => {
                        mQuestionDialog = null;
                        dialogQuestion.NeutralAction?.Invoke();
                    });
                }
                builder.SetNegativeButton(dialogQuestion.ButtonDeclineText.ToUpper(), (sender, args) => {
                    mQuestionDialog = null;
                    dialogQuestion.DeclineAction?.Invoke();
                });
                
                // The field is set only when the queued work runs, after every button has been
                // wired.
                mQuestionDialog = _CreateAndShowAlertDialog(builder);
            });
        }

        /// <summary>
        /// Shows the dialogs.
        /// </summary>
        public void ShowDialogs()
        {
            Device.BeginInvokeOnMainThread(() => {
                // This redisplays dialogs hidden by HideDialogs. Fields already nulled by a button
                // callback or by DismissDialogs are skipped.
                mMessageDialog?.Show();
                mQuestionDialog?.Show();
                mActionSheetDialog?.Show();
            });
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Creates and shows the alert dialog.
        /// </summary>
        /// <param name="alertDialogBuilder">The alert dialog builder.</param>
        /// <returns></returns>
        private Android.App.AlertDialog _CreateAndShowAlertDialog(Android.App.AlertDialog.Builder alertDialogBuilder)
        {
            // After Create the builder is disposed and not used again, and the returned dialog is
            // used on its own from here on.
            var alertDialog = alertDialogBuilder.Create();
            // http://stackoverflow.com/questions/15341590/why-does-alertdialog-setonitemclicklistener-cause-a-leak/15346707#15346707
            alertDialogBuilder.Dispose();

            alertDialog.Show();
            // This runs after Show because an Android AlertDialog creates its buttons only when it
            // is first shown.
            alertDialog.FormatDialogButtons();

            return alertDialog;
        }

        /// <summary>
        /// Gets the alert dialog builder.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <returns></returns>
        private AlertDialog.Builder _GetAlertDialogBuilder(string title)
        {
            // The dialog is attached to whatever activity CrossCurrentActivity reports as current
            // when the queued work runs.
            var alertDialogBuilder = new AlertDialog.Builder(CrossCurrentActivity.Current.Activity, Resource.Style.AlertDialogTheme);
            alertDialogBuilder.SetTitle(title);
            // Back presses and outside taps cannot close the dialog. It closes only through a
            // button callback, which clears the matching field, or through DismissDialogs.
            alertDialogBuilder.SetCancelable(false);

            return alertDialogBuilder;
        }
        #endregion
    }
}
