/*
 * Checks a delivery charge the user typed against the order's current charge and an optional
 * maximum, then asks the user through dialogs whether to apply it. Subclasses supply the order
 * values through the abstract getters. They receive results through SetDeliveryCharge, which
 * changes the shown text, and UpdateDeliveryCharge, which gets the new amount only when the user
 * accepts an update prompt. Each path either shows a dialog or calls ResetNotEditingDeliveryCharge
 * directly.
 */
using System;
using System.Text;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels.Helpers
{
    public abstract class BaseDeliveryChargeHelper
    {
        //##############################################################################################################
        // Constants
        //##############################################################################################################
        private const int PRICE_FACTOR = 2;


        //##############################################################################################################
        // Members
        //##############################################################################################################
        private readonly LazyDependency<IDialogManager> mDialogManager = new LazyDependency<IDialogManager>();


        //##############################################################################################################
        // Properties
        //##############################################################################################################
        protected IDialogManager DialogManager => mDialogManager.Value;


        //##############################################################################################################
        // Public Methods
        //##############################################################################################################
        public abstract void ResetNotEditingDeliveryCharge();

        public void TryUpdateDeliveryCharge(string newDeliveryCharge)
        {
            var addressLevelDeliveryCharge = GetOrderDeliveryCharge();

            // IndexOf returns -1 when there is no '$' and 0 when the text starts with one, so only
            // those inputs pass; the leading '$' characters are then trimmed before parsing. For
            // example, '$12.50' and '12.50' both parse to 12.50, while '12$' fails here.
            if (newDeliveryCharge.IndexOf("$", StringComparison.Ordinal) <= 0 &&
                decimal.TryParse(newDeliveryCharge.TrimStart('$'), out var inputDeliveryCharge))
            {
                // Re-entering the current charge is not a change, so editing ends without any
                // prompt.
                if (inputDeliveryCharge != addressLevelDeliveryCharge)
                {
                    var maxDeliveryCharge = GetMaxOrderDeliveryCharge();
                    //Zero: we don't have what we need for validation, just update
                    if (!maxDeliveryCharge.HasValue)
                    {
                        // The raw input, including any leading '$', is the text that gets shown if
                        // the user accepts.
                        _PromptToUpdateDeliveryCharge(inputDeliveryCharge, newDeliveryCharge, addressLevelDeliveryCharge, null);
                    }
                    else //First: we have a max delivery charge, so we must validate the requested delivery charge to either fail or take the remainder available
                    {
                        // The order lines' charges use up part of the maximum, so only the
                        // remainder is open to the order level. Example: a maximum of 50 with line
                        // charges of 30 leaves 20; an input of 15 is offered as typed, while 25 is
                        // cut back to 20.
                        var remainder = maxDeliveryCharge.Value - GetOrderLineDeliveryCharges();
                        if (inputDeliveryCharge <= remainder)
                        {
                            _PromptToUpdateDeliveryCharge(inputDeliveryCharge, newDeliveryCharge, addressLevelDeliveryCharge, null);
                        }
                        else
                        {
                            // The field shows the remainder before the user answers, both in the
                            // prompt case and in the error case below.
                            SetDeliveryCharge(remainder.ToFormattedPrice());
                            var message = $"Cannot exceed maximum delivery charge of {maxDeliveryCharge.Value.ToFormattedPrice()}.";
                            // The cut-back amount is offered only when it is positive and would
                            // change the charge. When the remainder equals a positive current
                            // charge, neither extra line below is appended, so the error shows
                            // only the maximum message.
                            if (remainder != addressLevelDeliveryCharge && remainder > decimal.Zero)
                            {
                                _PromptToUpdateDeliveryCharge(remainder, remainder.ToFormattedPrice(), addressLevelDeliveryCharge, message);
                            }
                            else //Fail: there is less than, or zero, available for this amount
                            {
                                // Example: a maximum of 50 with line charges of 60 gives a
                                // remainder of -10, so the message adds that the lines exceed the
                                // maximum by 10.
                                if (remainder < decimal.Zero)
                                {
                                    message += $"{Environment.NewLine}{Environment.NewLine}Order line delivery charges exceed maximum delivery charge by {(decimal.Zero - remainder).ToFormattedPrice()}.";
                                }
                                else if (remainder == decimal.Zero)
                                {
                                    message += $"{Environment.NewLine}{Environment.NewLine}Order line delivery charges equal maximum delivery charge.";
                                }

                                DialogManager.Show(new DialogMessage
                                {
                                    Title = "Invalid Delivery Charge",
                                    Message = message,
                                    ButtonAcceptText = "OK",
                                    AcceptAction = ResetNotEditingDeliveryCharge
                                });
                            }
                        }
                    }
                }
                else
                {
                    ResetNotEditingDeliveryCharge();
                }
            }
            else  //Fail: there is a currency character somewhere in the string, or it is not a number
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "Invalid Delivery Charge",
                    Message = $"{newDeliveryCharge} is an invalid delivery charge input, so the existing order delivery charge was restored.",
                    ButtonAcceptText = "OK",
                    AcceptAction = ResetNotEditingDeliveryCharge
                });

                SetDeliveryCharge(addressLevelDeliveryCharge.ToFormattedPrice());
            }
        }


        //##############################################################################################################
        // Private Methods
        //##############################################################################################################
        private void _PromptToUpdateDeliveryCharge(decimal acceptDeliveryCharge, string acceptDeliveryChargeString, decimal declineDeliveryCharge, string preMessage)
        {
            // acceptDeliveryCharge is what UpdateDeliveryCharge receives, while
            // acceptDeliveryChargeString is what the question shows and the field gets, so the two
            // can differ, for example by a leading '$'. A preMessage, if any, goes before the
            // question with a blank line between them.
            var sb = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(preMessage))
            {
                sb.AppendLine(preMessage);
                sb.AppendLine();
            }

            sb.Append($"Do you want to update the order delivery charge to {acceptDeliveryChargeString}?");

            DialogManager.Show(new DialogQuestion
            {
                Title = "Update Delivery Charge",
                AcceptAction = () =>
                {
                    // Accepting writes the field, then commits the amount; unlike declining, it
                    // does not call ResetNotEditingDeliveryCharge.
                    SetDeliveryCharge(acceptDeliveryChargeString);
                    UpdateDeliveryCharge(acceptDeliveryCharge);
                },
                DeclineAction = () =>
                {
                    // Every caller passes the current order charge here, so declining puts it back
                    // before editing ends.
                    SetDeliveryCharge(declineDeliveryCharge.ToFormattedPrice());
                    ResetNotEditingDeliveryCharge();
                },
                Message = sb.ToString(),
                ButtonAcceptText = "UPDATE",
                ButtonDeclineText = "NO"
            });
        }

        /// <summary>
        /// A null result turns off the maximum check entirely.
        /// </summary>
        protected abstract decimal? GetMaxOrderDeliveryCharge();

        protected abstract decimal GetOrderDeliveryCharge();

        /// <summary>
        /// Subtracted from the maximum to get what is left for the order level; lines above the
        /// maximum make that negative.
        /// </summary>
        protected abstract decimal GetOrderLineDeliveryCharges();

        protected abstract void SetDeliveryCharge(string deliveryCharge);

        /// <summary>
        /// Called only from the accept action of the update prompt, with the parsed or cut-back
        /// amount.
        /// </summary>
        protected abstract void UpdateDeliveryCharge(decimal deliveryCharge);
    }
}
