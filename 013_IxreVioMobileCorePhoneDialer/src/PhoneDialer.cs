/*
 * Places phone calls through the Plugin.Messaging dialer and reports failures in a dialog instead
 * of throwing. SelectAndMakePhoneCall narrows a list of labelled numbers to one, using an action
 * sheet when there are several, and passes it to MakePhoneCall. MakePhoneCall checks device
 * ability, then that a number is present, and only then dials. Subclasses can run setup before
 * dialing and can replace the error dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Interfaces.PhoneDialer;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using Plugin.Messaging;

namespace IxreVio.MobileCore.PhoneDialer
{
    public class PhoneDialer : IPhoneDialer
    {
        private readonly LazyDependency<IDialogManager> mDialogManager = new LazyDependency<IDialogManager>();
        protected IDialogManager DialogManager => mDialogManager.Value;
        
        private readonly LazyDependency<IMessaging> mMessaging = new LazyDependency<IMessaging>();
        
        protected IMessaging Messaging => mMessaging.Value;

        public void MakePhoneCall(string phoneNumber)
        {
            // Ability is checked before the number, so a device that cannot call shows "Device
            // cannot make a phone call" even when the number is empty.
            var ability = Messaging.PhoneDialer.CanMakePhoneCall;

            if (ability)
            {
                if (!string.IsNullOrWhiteSpace(phoneNumber))
                {
                    try
                    {
                        // The hook runs inside the try, so an exception from it goes to
                        // HandleException and the dial is skipped.
                        InitializationBeforeDialer();
                        Messaging.PhoneDialer.MakePhoneCall(phoneNumber, null);
                    }
                    catch (Exception exception)
                    {
                        HandleException(exception);
                    }
                }
                else
                {
                    DialogManager.Show(new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = "Phone number not available",
                        Title = "Cannot Call"
                    });
                }

            }
            else
            {
                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Message = "Device cannot make a phone call",
                    Title = "Cannot Call"
                });
            }
            
            
        }

        public void SelectAndMakePhoneCall(List<KeyValuePair<string, string>> phoneNumbers)
        {
            // Keys are the labels shown to the user and values are the numbers dialed. The
            // selected index reads from this same list, so each prompt maps to its own number.
            if (phoneNumbers.Count > 1)
            {
                DialogManager.Show(new DialogActionSheet
                {
                    Title = "Select the phone number to call",
                    Prompts = phoneNumbers.Select(keyValue => keyValue.Key).ToList(),
                    SelectedAction = selectedAction => MakePhoneCall(phoneNumbers[selectedAction].Value)
                });
            }
            else if (phoneNumbers.Count == 1)
            {
                
                MakePhoneCall(phoneNumbers[0].Value);
            }
            else
            {
                // On a device that cannot call, the user sees the device message instead, because
                // ability is tested first.
                MakePhoneCall(null); //"Phone number not available"
            }
        }

        protected virtual void InitializationBeforeDialer() {}

        /// <summary>
        /// Appends the exception's message to the dialog text.
        /// </summary>
        protected virtual void HandleException(Exception exception)
        {
            DialogManager.Show(new DialogMessage
            {
                ButtonAcceptText = "OK",
                Message = "Device failed to make the call: " + exception.Message,
                Title = "Cannot Call"
            });

        }
    }
}
