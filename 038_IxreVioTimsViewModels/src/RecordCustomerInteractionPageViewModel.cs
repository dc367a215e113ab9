/*
 * Runs a page for recording a customer interaction. The user picks a contact, a type (email, phone
 * call or site visit), a date, a time and an outcome, and the interaction is then saved through
 * the accounts manager. Initialize sets the defaults, and Refresh receives a CustomerContact;
 * loading that contact is what enables the save command. Each command first checks an action lock
 * keyed by the command's name. Save asks for confirmation, shows a loading indicator while the
 * request runs, then shows the failure or success message and goes back after a success.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using Plugin.Messaging;

namespace IxreVio.Tims.ViewModels
{
    public class RecordCustomerInteractionPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        //Managers
        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        //Commands
        #region Commands

        private TimsRelayCommand<object> mChangeTypeCommand;
        /// <summary>
        /// The parameter is cast straight to InteractionType, so the binding must pass an
        /// InteractionType value. At most one of the three flags ends up true; a type other than
        /// the three listed clears them all.
        /// </summary>
        public TimsRelayCommand<object> ChangeTypeCommand => mChangeTypeCommand ?? (mChangeTypeCommand = new TimsRelayCommand<object>(newType =>
                        {
if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mChangeTypeCommand.Name)))
			{
                            mInteractionType = (InteractionType)newType;
                            IsEmailType = mInteractionType == InteractionType.Email;
                            IsPhoneCallType = mInteractionType == InteractionType.PhoneCall;
                            IsSiteVisitType = mInteractionType == InteractionType.SiteVisit;
// Releasing the lock after the flags change lets the command run again on the next tap.
ActionLockCoordinator.UnlockAction(BuildActionUri(mChangeTypeCommand.Name));
}
                        }));

        private TimsRelayCommand mSaveCommand;
        /// <summary>
        /// _CanSave is the can-execute predicate, so Save stays disabled until a contact has been
        /// loaded.
        /// </summary>
        public TimsRelayCommand SaveCommand => mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(() =>
                        {
if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name)))
			{
                            // The lock is released as soon as the dialog is shown, so it does not
                            // span the confirmation or the save that AcceptAction starts.
                            DialogManager.Show(new DialogQuestion()
                            {
                                Title = "Save Interaction",
                                Message = "Would you like to save this interaction?",
                                IsYesNoAlert = true,
                                AcceptAction = async () =>
                                               {
await _SaveInteraction().ConfigureAwait(false);
                                               }
                            });
ActionLockCoordinator.UnlockAction(BuildActionUri(mSaveCommand.Name));
}
                        }, 
                                                                           _CanSave));

        private TimsRelayCommand mSelectContactCommand;
        public TimsRelayCommand SelectContactCommand => mSelectContactCommand ?? (mSelectContactCommand = new TimsRelayCommand(() =>
                        {
if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectContactCommand.Name)))
			{
                                    // Choose-contact mode is requested from the contacts page.
                                    // Refresh on this page accepts a CustomerContact and loads it
                                    // via _LoadContact.
                                    NavigateForward(DestinationMappings.ContactsPage,
                                                    new ContactsPageModel
                                                    {
                                                        IsChooseContactMode = true
                                                    });
}
                        }));

        #endregion

        //Properties
        #region Properties
        public string ContactName { get; set; }

        /// <summary>
        /// Only the date part of this value is used when saving; the time comes from
        /// InteractionTime.
        /// </summary>
        private DateTime mInteractionDate;
        public DateTime InteractionDate
        {
            get => mInteractionDate;
            set => Set(ref mInteractionDate,
                       value);
        }

        /// <summary>
        /// Holds the time of day that is combined with InteractionDate at save time.
        /// </summary>
        private TimeSpan mInteractionTime;
        public TimeSpan InteractionTime
        {
            get => mInteractionTime;
            set => Set(ref mInteractionTime,
                       value);
        }

        private bool mIsEmailType;
        public bool IsEmailType {
            get => mIsEmailType;
            set => Set(ref mIsEmailType,
                       value);
        }

        private bool mIsPhoneCallType;
        public bool IsPhoneCallType
        {
            get => mIsPhoneCallType;
            set => Set(ref mIsPhoneCallType,
                       value);
        }

        private bool mIsSiteVisitType;
        public bool IsSiteVisitType
        {
            get => mIsSiteVisitType;
            set => Set(ref mIsSiteVisitType,
                       value);
        }

        private string mOutcomeDescription;
        public string OutcomeDescription
        {
            get => mOutcomeDescription;
            set => Set(ref mOutcomeDescription,
                       value);
        }

        private string mOutcomeDetails;
        public string OutcomeDetails
        {
            get => mOutcomeDetails;
            set => Set(ref mOutcomeDetails,
                       value);
        }

        /// <summary>
        /// Stays null until a contact is loaded; it is the only condition _CanSave checks.
        /// </summary>
        private CustomerContact mContact = null;

        /// <summary>
        /// Kept as a plain field; the view sees the type only through the three Is...Type flags.
        /// </summary>
        private InteractionType mInteractionType;
        #endregion

        public void Initialize()
        {
            PageTitle = "Record Interaction";
            ShowBackIcon = false;
            ConfirmOnBack = true;

            // Writing the backing fields directly sets the defaults without raising change
            // notifications.
            mInteractionType = InteractionType.PhoneCall;
            mIsPhoneCallType = true;

            mInteractionDate = DateTime.Now;
            // Keeps only hours, minutes and seconds of the current time, so 14:05:09.734 becomes
            // 14:05:09.
            mInteractionTime = new TimeSpan(mInteractionDate.Hour,
                                            mInteractionDate.Minute,
                                            mInteractionDate.Second);
        }

        public override void Refresh(object data)
        {
            base.Refresh(data);

            // Data of any other type gets only the base refresh.
            if (data is CustomerContact contact)
            {
                _LoadContact(contact);
            }
        }

        private bool _CanSave()
        {
            return mContact != null;
        }

        private void _LoadContact(CustomerContact contact)
        {
            mContact = contact;

            // If the contact has no default id (Guid.Empty) and the current customer has a
            // non-empty contact name, that name is trimmed and upper-cased; " jane doe " gives
            // "JANE DOE". Otherwise contact.Contact is used.
            ContactName = contact.DefaultCustContactId == Guid.Empty && !string.IsNullOrEmpty(CurrentCustomer.Instance?.ContactName)
                              ? CurrentCustomer.Instance?.ContactName.NullTrim()
                                               .ToUpper()
                              : contact.Contact;
            // ContactName is an auto-property without Set, so its change is raised by hand.
            // RaiseCanExecuteChanged makes Save re-check _CanSave, which is now true.
            RaisePropertyChanged(() => ContactName);
            SaveCommand.RaiseCanExecuteChanged();
        }

        private async Task _SaveInteraction()
        {
            UserDialogs.ShowLoading("Saving interaction...");
            // The date is rebuilt from the year, month and day of mInteractionDate plus the hours,
            // minutes and seconds of mInteractionTime; for example, a chosen day with a time of
            // 09:30:00 is sent as that day at 09:30:00.
            Result<BooleanResponse> response = await AccountsManager.RecordCustomerInteraction(new CustomerInteractionRequest
            {
                CustomerContact = mContact,
                CustomerId = CurrentCustomer.Instance.CustomerId,
                InteractionDate = new DateTime(mInteractionDate.Year,
                                               mInteractionDate.Month,
                                               mInteractionDate.Day,
                                               mInteractionTime.Hours,
                                               mInteractionTime.Minutes,
                                               mInteractionTime.Seconds),
                                                         InteractionType = mInteractionType,
                                                         OutcomeDetails = OutcomeDetails,
                                                         OutcomeTitle = OutcomeDescription
            });
            UserDialogs.HideLoading();

            // Any of three conditions counts as a failure: the call itself failed, it returned no
            // value, or the returned value reports IsSuccess false. The message comes from
            // response.Message.
            if (!response.Success ||
                response.Value == null ||
                !response.Value.IsSuccess)
            {
                DialogManager.Show(new DialogMessage()
                {
                    Title = "Save Interaction Failed",
                    Message = response.Message,
                    ButtonAcceptText = "OK"
                });
            }
            else
            {
                DialogManager.Show(new DialogMessage()
                {
                    Title = "Save Interaction",
                    Message = "Interaction successfully saved",
                    ButtonAcceptText = "OK",
                    AcceptAction = () =>
                                   {
                                       // Leaves the page only after the user acknowledges the
                                       // success message.
                                       Back();
                                   }
                });
            }
        }

        #region Lazy Dependencies

        /// <summary>
        /// The manager is resolved on first use through the AccountsManager property.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();

        #endregion
    }
}
