/*
 * Lists the current customer's contacts from local data, with filtering, refresh from the server,
 * adding and selecting. Choose mode comes from ContactsPageModel. In that mode the contact whose
 * DefaultCustContactId is Guid.Empty is hidden but kept to prefill new contacts, and tapping a
 * contact returns it through Back. Otherwise a tap opens the customer detail page or the contact
 * edit page. RefreshData asks the accounts manager to search for the current customer.
 * LoadRefreshedData handles the resulting CustomersRefreshedMessage and reloads from local data,
 * as Refresh does when ForceRefreshData comes back from the edit page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using DestinationMappings = IxreVio.MobileCore.Models.Enums.DestinationMappings;

namespace IxreVio.Tims.ViewModels
{
	public class ContactsPageModel
	{
		/// <summary>
		/// When true, the page returns the tapped contact to the previous page instead of opening
		/// it.
		/// </summary>
		public bool IsChooseContactMode { get; set; }

		public ContactsPageModel() { }
	}

	public class ContactsPageViewModel : BaseRefreshListPageHelperViewModel<ICustomerContactViewModel, CustomersRefreshedMessage, ViewModelHelper>
	{
		protected IAccountsManager AccountsManager => mAccountsManager.Value;

		protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;

		/// <summary>
		/// A new contact flagged IsNewContact is created for the current customer and opened in
		/// ContactEditPage. In choose mode, its name, email, phone and title are copied from
		/// mDefaultContact when one exists.
		/// </summary>
		public TimsRelayCommand AddContactCommand => mAddContactCommand ??
		                                        (mAddContactCommand = new TimsRelayCommand(
			                                        () =>
			                                        {
				                                        if (ActionLockCoordinator.CanActionExecute(
					                                        BuildActionUri(mAddContactCommand.Name)))
				                                        {
					                                        var newContact =
						                                        new MobileCore.Models.CustomerContact
						                                        {
							                                        IsNewContact = true,
							                                        CustomerId = CurrentCustomer.Instance.CustomerId,
							                                        LastUsed = DateTime.Now
						                                        };

					                                        if (mIsChooseContactMode && mDefaultContact != null)
					                                        {
						                                        newContact.Contact = mDefaultContact.Contact;
						                                        newContact.Email = mDefaultContact.Email;
						                                        newContact.Phone = mDefaultContact.Phone;
						                                        newContact.Title = mDefaultContact.Title;
					                                        }

					                                        NavigateForward(DestinationMappings.ContactEditPage, newContact);
				                                        }
			                                        }));
		public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, ViewModelHelper.LocalSettings.LastCustomerRefreshTime);
		public override string SearchBarPlaceholderText => "Filter contacts";

		public void Initialize(ContactsPageModel model)
		{
			PageTitle = "Contacts";

			// A null model leaves choose mode off.
			if (model != null)
			{
				mIsChooseContactMode = model.IsChooseContactMode;
			}
			_LoadData();
		}

		public override void LoadRefreshedData(CustomersRefreshedMessage message)
		{
			if (message.IsAuthorizationFailure)
			{
				HandleAuthorizationFailure(NavigateForward);
			}
			else if (message.IsSuccess)
			{
				// The current customer is matched by code, ignoring case under the current
				// culture. The list is reloaded only when that customer is present and its
				// Contacts is non-null; otherwise a failure dialog is shown.
				if (message.Value.Find(cus => string.Equals(cus.CustomerCode, CurrentCustomer.Instance.CustomerCode, StringComparison.CurrentCultureIgnoreCase))?.Contacts != null)
				{
					_LoadData();
				}
				else
				{
					DialogManager.Show(new DialogMessage { Title = "Refresh Failure", Message = "Customer or contacts not found in TIMS", ButtonAcceptText = "OK" });
				}
			}
			else
			{
				DialogManager.Show(new DialogMessage { Title = "Refresh Failure", Message = $"Failure refreshing contacts: {message.Message}", ButtonAcceptText = "OK" });
			}
		}

		public override void Refresh(object data)
		{
			base.Refresh(data);

			// ContactEditPageViewModel passes ForceRefreshData to Back after a successful save,
			// which triggers the local reload here.
			if (data is ForceRefreshData)
			{
				_LoadData();
			}
		}

		public override async Task RefreshData()
		{
			// The search result is not used here; the refreshed data comes back through
			// LoadRefreshedData.
			await AccountsManager.SearchCustomers(CurrentCustomer.Instance.CustomerCode, String.Empty, CustomerSearchType.CustomerCode).ConfigureAwait(false);
		}

		private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
		private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();
		private TimsRelayCommand mAddContactCommand;
		private bool mIsChooseContactMode;
		private CustomerContact mDefaultContact; //stored to write default contact info on new contact creation

		private void _LoadData()
		{
			var customer = CustomerDataAccess.Select(CurrentCustomer.Instance.CustomerId);
			var contacts = customer.Contacts;
			// This is taken before the choose-mode filter, so prefill still works even though the
			// contact is removed from the list. It is null when no contact has an empty
			// DefaultCustContactId.
			mDefaultContact = contacts.FirstOrDefault(contact => contact.DefaultCustContactId == Guid.Empty);

			if (mIsChooseContactMode)
			{
				contacts = contacts.Where(contact => contact.DefaultCustContactId != Guid.Empty).ToList();
			}

			// The list is rebuilt from scratch, and each item shares this page's tap command.
			ListItems.Clear();
			foreach (var contact in contacts)
			{
				ListItems.Add(new CustomerContactViewModel(contact, customer)
				{
					ListItemTappedCommand = ListItemTappedCommand
				});
			}

			ClearFilterText();
		}

		protected override List<ICustomerContactViewModel> GetFilteredListItems()
		{
			// The filter text is passed through NullTrim before each item's own Filter decides
			// whether it matches.
			return ListItems.Where(contact => contact.Filter(FilterText.NullTrim())).ToList();
		}

		protected override void ItemSelectedAction()
		{
			// Taps are ignored during a refresh or while the action lock refuses.
			if (IsRefreshing || !ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
				return;

			if (mIsChooseContactMode)
			{
				Back(SelectedViewModel.Contact);
			}
			else if (SelectedViewModel.IsCustomer)
			{
				// A customer entry is resolved to its local customer and prepared by the accounts
				// manager before the detail page opens.
				var customer = CustomerDataAccess.Select(SelectedViewModel.Contact.CustomerId);
				AccountsManager.HandleCustomerForNavigation(customer);
				NavigateForward(DestinationMappings.CustomerDetailPage, false);
								
			}
			else
			{
				NavigateForward(DestinationMappings.ContactEditPage, SelectedViewModel.Contact);
			}

			// The selection is cleared after the action runs.
			SelectedViewModel.IsSelected = false;
			SelectedViewModel = null;
		}
	}
}
