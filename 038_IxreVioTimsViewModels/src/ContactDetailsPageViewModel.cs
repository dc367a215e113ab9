/*
 * Shows one customer contact together with the customer it belongs to, and offers calls, email,
 * edit, delete and navigation to the customer or prospect page. Initialize sets placeholder view
 * models, and _LoadContact then reads the customer from local storage by the contact's CustomerId
 * and rebuilds Contact and Customer. Each command first asks ActionLockCoordinator for its own
 * action URI. The call and email paths unlock it after a delay, and delete unlocks it on decline
 * or once the delete finishes. A ForceRefreshData refresh reloads the contact and marks it
 * updated, so Back passes ForceRefreshData on to the previous page.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Messaging;

namespace IxreVio.Tims.ViewModels
{
    public class ContactDetailsPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;
        protected IAccountsManager AccountsManager => mAccountsManager.Value;
        private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();

        /// <summary>
        /// The raw contact passed to Initialize. Reloads and the edit page both use this model, not
        /// the view model.
        /// </summary>
        private MobileCore.Models.CustomerContact mContact;
        /// <summary>
        /// Customer read by _LoadContact. The delete path removes the contact from its Contacts
        /// list and saves it back.
        /// </summary>
        private Models.Customer mCustomer;

        public ICustomerContactViewModel Contact { get; set; }
        public ICustomerViewModel Customer { get; set; }
        private TimsRelayCommand mCustomerCommand;
        /// <summary>
        /// Each command is built on first get and cached in its backing field. The lambda reads
        /// mCustomerCommand.Name only when it runs, after the field is assigned.
        /// </summary>
        public TimsRelayCommand CustomerCommand => mCustomerCommand = mCustomerCommand ?? new TimsRelayCommand(() =>
                                                          {
                                                              if (MobileCore.Core.ActionLockCoordinator.CanActionExecute(BuildActionUri(mCustomerCommand.Name)))
                                                              {
                                                                  // HandleCustomerForNavigation is called with
                                                                  // mCustomer before navigating. The target page
                                                                  // follows IsProspect: prospects open the prospect
                                                                  // detail page, others the customer detail page.
                                                                  AccountsManager.HandleCustomerForNavigation(mCustomer);
                                                                  NavigateForward(mCustomer.IsProspect ? DestinationMappings.ProspectDetailPage : DestinationMappings.CustomerDetailPage, false);
                                                              }
                                                          });

        /// <summary>
        /// Set by _LoadContact according to whether the customer is a prospect.
        /// </summary>
        public string CustomerDetailsPrompt
        {
            get;
            set;
        }

        private TimsRelayCommand mDeleteCommand;
        /// <summary>
        /// Delete only opens the confirmation. The lock stays held until the user declines or
        /// _DeleteContact finishes.
        /// </summary>
        public TimsRelayCommand DeleteCommand => mDeleteCommand = mDeleteCommand ?? new TimsRelayCommand(() =>
                                                          {
                                                              if (MobileCore.Core.ActionLockCoordinator.CanActionExecute(BuildActionUri(mDeleteCommand.Name)))
                                                              {
                                                                  _ConfirmDelete();
                                                              }
                                                          });

        private TimsRelayCommand mEditCommand;
        public TimsRelayCommand EditCommand => mEditCommand = mEditCommand ?? new TimsRelayCommand(() =>
                                                {
                                                    if (MobileCore.Core.ActionLockCoordinator.CanActionExecute(BuildActionUri(mEditCommand.Name)))
                                                    {
                                                        // Passes the raw contact model to the edit page.
                                                        NavigateForward(DestinationMappings.ContactEditPage, mContact);
                                                    }
                                                });

        private TimsRelayCommand mEmailCommand;
        /// <summary>
        /// The lock taken here is released at the end of _AttemptEmail, on success and failure
        /// alike.
        /// </summary>
        public TimsRelayCommand EmailCommand => mEmailCommand = mEmailCommand ?? new TimsRelayCommand(() =>
                                                {
                                                    if (MobileCore.Core.ActionLockCoordinator.CanActionExecute(BuildActionUri(mEmailCommand.Name)))
                                                    {
                                                        _AttemptEmail();
                                                    }
                                                });

        private TimsRelayCommand mMakeCallCommand;
        /// <summary>
        /// The can-execute check disables the command when Contact or its Phone is null or empty.
        /// If the dialer cannot call, nothing is dialed but the lock is still released.
        /// </summary>
        public TimsRelayCommand MakeCallCommand => mMakeCallCommand = mMakeCallCommand ?? new TimsRelayCommand(() =>
                                                        {
                                                            if (MobileCore.Core.ActionLockCoordinator.CanActionExecute(BuildActionUri(mMakeCallCommand.Name)))
                                                            {
                                                                var phoneCallTask = CrossMessaging.Current.PhoneDialer;
                                                                if (phoneCallTask.CanMakePhoneCall)
                                                                {
                                                                    phoneCallTask.MakePhoneCall(Contact.Phone);
                                                                }
                                                                // Released after a delay whether or not a call was
                                                                // placed, so the button becomes usable again.
                                                                MobileCore.Core.ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mMakeCallCommand.Name));
                                                            }
                                                        }, () => !string.IsNullOrEmpty(Contact?.Phone));

        private TimsRelayCommand mMakeContactCallCommand;
        /// <summary>
        /// Same pattern as MakeCallCommand, but it dials ContactPhoneNumber and is enabled only
        /// when that number is non-empty.
        /// </summary>
        public TimsRelayCommand MakeContactCallCommand => mMakeContactCallCommand = mMakeContactCallCommand ?? new TimsRelayCommand(() =>
                                                                  {
                                                                      if (MobileCore.Core.ActionLockCoordinator.CanActionExecute(BuildActionUri(mMakeContactCallCommand.Name)))
                                                                      {
                                                                          var phoneCallTask = CrossMessaging.Current.PhoneDialer;
                                                                          if (phoneCallTask.CanMakePhoneCall)
                                                                          {
                                                                              phoneCallTask.MakePhoneCall(Contact.ContactPhoneNumber);
                                                                          }
                                                                          MobileCore.Core.ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mMakeContactCallCommand.Name));
                                                                      }
                                                                  }, () => !string.IsNullOrEmpty(Contact?.ContactPhoneNumber));

        private TimsRelayCommand mMakeCustomerCallCommand;
        /// <summary>
        /// Same pattern again, dialing the customer's phone held on the contact view model as
        /// CustomerPhone.
        /// </summary>
        public TimsRelayCommand MakeCustomerCallCommand => mMakeCustomerCallCommand = mMakeCustomerCallCommand ?? new TimsRelayCommand(() =>
                                                                  {
                                                                      if (MobileCore.Core.ActionLockCoordinator.CanActionExecute(BuildActionUri(mMakeCustomerCallCommand.Name)))
                                                                      {
                                                                          var phoneCallTask = CrossMessaging.Current.PhoneDialer;
                                                                          if (phoneCallTask.CanMakePhoneCall)
                                                                          {
                                                                              phoneCallTask.MakePhoneCall(Contact.CustomerPhone);
                                                                          }
                                                                          MobileCore.Core.ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mMakeCustomerCallCommand.Name));
                                                                      }
                                                                  }, () => !string.IsNullOrEmpty(Contact?.CustomerPhone));

        /// <summary>
        /// Computed in _LoadContact from the customer kind and the application mode.
        /// </summary>
        public bool ShowActionsView
        {
            get;
            set;
        }

        private bool mShowDetails;

        public bool ShowDetails
        {
            get => mShowDetails;
            set => Set(nameof(ShowDetails), ref mShowDetails, value);
        }

        private RelayCommand mShowHideDetailsCommand;
        /// <summary>
        /// Toggles ShowDetails. Its setter goes through Set, so the change is raised for the bound
        /// view.
        /// </summary>
        public RelayCommand ShowHideDetailsCommand => mShowHideDetailsCommand = mShowHideDetailsCommand ?? new RelayCommand(() =>
                                                                  {
                                                                      ShowDetails = !ShowDetails;
                                                                  });

        public void Initialize(MobileCore.Models.CustomerContact customerContact)
        {
            // Placeholder view models are assigned first. They stay in place only if _LoadContact
            // fails before replacing them.
            Contact = new CustomerContactViewModel(new MobileCore.Models.CustomerContact(), new Models.Customer());
            Customer = new CustomerViewModel(new Models.Customer());
            PageTitle = "Contact Details";
            // mContact must be set before _LoadContact, which reads its CustomerId.
            mContact = customerContact;
            _LoadContact();
        }

        /// <summary>
        /// Becomes true once a forced refresh has reloaded this page, and stays true for the page's
        /// life, so every later Back forwards ForceRefreshData.
        /// </summary>
        private bool mContactUpdated;

        public override void Refresh(object data)
        {
            base.Refresh(data);
            // Only ForceRefreshData triggers a reload. Any other refresh data is left to the base
            // class alone.
            if (data is ForceRefreshData)
            {
                mContactUpdated = true;
                _LoadContact();
                // Contact and Customer are plain auto-properties, so their replacement is
                // announced here by hand.
                RaisePropertyChanged(() => Contact);
                RaisePropertyChanged(() => Customer);
            }
        }

        protected override void Back(object data = null)
        {
            if (mContactUpdated)
            {
                // Overrides whatever data the caller passed, so the previous page refreshes after
                // changes seen here.
                data = new ForceRefreshData();
            }
            base.Back(data);
        }

        private void _AttemptEmail()
        {
            // An empty error means success. The dialog appears only when error holds text.
            var error = string.Empty;
            UserDialogs.ShowLoading("Loading email app...");
            var emailMessenger = CrossMessaging.Current.EmailMessenger;
            if (emailMessenger.CanSendEmail)
            {
                try
                {
                    emailMessenger.SendEmail(Contact.Email);
                }
                catch (System.Exception e)
                {
                    // The full exception text, including its stack trace, becomes the dialog
                    // message.
                    error = e.ToString();
                }
            }
            else
            {
                error = "Unable to send email";
            }
            // The loading indicator is hidden on both branches before any error dialog appears.
            UserDialogs.HideLoading();
            if (!string.IsNullOrWhiteSpace(error))
            {
                DialogManager.Show(new DialogMessage { Title = "Email", Message = error, ButtonAcceptText = "OK" });
            }
            // Runs on every path, so the email command can be used again.
            MobileCore.Core.ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mEmailCommand.Name));
        }

        private void _ConfirmDelete()
        {
            // Yes runs the async delete. No only releases the delete lock, because nothing else
            // happened.
            DialogManager.Show(new DialogQuestion
                               {
                                   Title = "Delete Contact",
                                   Message = "Are you sure you want to delete this contact?",
                                   IsYesNoAlert = true,
                                   AcceptAction = async () => await _DeleteContact(),
                                   DeclineAction = () => MobileCore.Core.ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mDeleteCommand.Name))
                               });
        }

        private async Task _DeleteContact()
        {
            UserDialogs.ShowLoading("Deleting contact...");
            // Asks AccountsManager to delete by the wrapped contact's DefaultCustContactId while
            // the loading indicator is shown.
            var deleteCustomerContactResult = await AccountsManager.DeleteContact(new IdentityRequest { Id = Contact.Contact.DefaultCustContactId });
            UserDialogs.HideLoading();

            // A true result means the authorization failure was already handled (possibly by
            // navigating), so neither the local update nor the error dialog runs.
            if (!TryHandleAuthorizationFailure(deleteCustomerContactResult.ErrorCode, NavigateForward))
            {
                if (deleteCustomerContactResult.Value.IsSuccess)
                {
                    // Matches on DefaultCustContactId. A contact missing from the stored customer
                    // is not an error, and the page still goes back.
                    var existingContact = mCustomer.Contacts.FirstOrDefault(contact => contact.DefaultCustContactId == mContact.DefaultCustContactId);
                    if (existingContact != null)
                    {
                        mCustomer.Contacts.Remove(existingContact);
                        CustomerDataAccess.Save(mCustomer);
                    }
                    // ForceRefreshData tells the previous page to reload now that the contact is
                    // gone.
                    Back(new ForceRefreshData());
                }
                else
                {
                    // The server's message is embedded so the user sees why the delete failed.
                    DialogManager.Show(new DialogMessage { Title = "Delete Contact", Message = $"Delete contact failed with the error: {deleteCustomerContactResult.Message}", ButtonAcceptText = "OK" });
                }
            }
            // Reached on every outcome, including authorization failure, so the delete command can
            // run again.
            MobileCore.Core.ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mDeleteCommand.Name));
        }

        private void _LoadContact()
        {
            // Re-reads the customer from local storage each time, so a forced refresh picks up
            // whatever was last saved.
            mCustomer = CustomerDataAccess.Select(mContact.CustomerId);
            Contact = new CustomerContactViewModel(mContact, mCustomer);
            Customer = new CustomerViewModel(mCustomer);
            CustomerDetailsPrompt = mCustomer.IsProspect ? "Prospect details" : "Customer details";
            // Actions show unless the app mode is the add mode for this record's kind. For
            // example, a prospect in AddCustomer mode shows them, while a prospect in AddProspect
            // mode hides them.
            ShowActionsView = (mCustomer.IsProspect && ViewModelHelper.LocalSettings.ApplicationModeType != ApplicationModeType.AddProspect) ||
                              (!mCustomer.IsProspect && ViewModelHelper.LocalSettings.ApplicationModeType != ApplicationModeType.AddCustomer);
        }
    }
}
