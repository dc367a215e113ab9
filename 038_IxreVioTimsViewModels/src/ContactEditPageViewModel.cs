/*
 * Edits or creates one customer contact. Initialize copies the contact's fields into bindable
 * strings and loads the owning customer from local data, and that customer must exist. Every
 * property setter re-checks whether SaveCommand can run, which needs a non-blank name and at least
 * one field that differs from the stored contact. Saving validates the input, writes trimmed
 * values into the contact and asks the accounts manager to create or update it. On success it
 * updates the customer's local contact list on the main thread, saves it, and goes back with
 * ForceRefreshData; otherwise the contact's previous values are put back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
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
using IxreVio.MobileCore.Interfaces.Email;

namespace IxreVio.Tims.ViewModels
{
	public class ContactEditPageViewModel : BasePageHelperViewModel<ViewModelHelper>
	{
		protected IAccountsManager AccountsManager => mAccountsManager.Value;
		/// <summary>
		/// Title and email are checked here on their own because _CanSave also needs a non-blank
		/// name. For the phone, a null stored value matches any input that cleans to 0, so an empty
		/// field counts as unchanged.
		/// </summary>
		protected override bool ConfirmOnBack
		{
			get
			{
				if (_CanSave() || (mContact.Title != ContactTitle) || (mContact.Email != ContactEmail))
				{
					return true;
				}
				return mContact.Phone == null ? ContactPhone.CleanPhoneNumber() != 0 : mContact.Phone != ContactPhone.CleanPhoneNumber();
			}
		}
		protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;

		protected IEmail Email => mEmail.Value;

		public string ContactEmail
		{
			get
			{
				return mContactEmail;
			}
			set
			{
				Set("ContactEmail", ref mContactEmail, value);
				// This makes the command re-query _CanSave so the save button's enabled state
				// follows every edit; the other three setters do the same.
				SaveCommand.RaiseCanExecuteChanged();
			}
		}

		public string ContactName
		{
			get
			{
				return mContactName;
			}
			set
			{
				Set("ContactName", ref mContactName, value);
				SaveCommand.RaiseCanExecuteChanged();
			}
		}

		public string ContactPhone
		{
			get
			{
				return mContactPhone;
			}
			set
			{
				Set("ContactPhone", ref mContactPhone, value);
				SaveCommand.RaiseCanExecuteChanged();
			}
		}

		public string ContactTitle
		{
			get
			{
				return mContactTitle;
			}
			set
			{
				Set("ContactTitle", ref mContactTitle, value);
				SaveCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// The command is created on first access and gated by _CanSave. It runs _Save only when
		/// ActionLockCoordinator allows the action, and _Save releases that lock with a delay on
		/// every path.
		/// </summary>
		public TimsRelayCommand SaveCommand => mSaveCommand ??
		                                       (mSaveCommand =
			                                       new TimsRelayCommand( async () =>
			                                       {
				                                       if (ActionLockCoordinator.CanActionExecute(
					                                       BuildActionUri(mSaveCommand.Name)))
				                                       {
					                                       await _Save();
				                                       }
			                                       }, _CanSave));

		public bool ShowCustomerBar => CurrentCustomer.Instance != null;

		private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
		private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();
		private readonly LazyDependency<IEmail> mEmail = new LazyDependency<IEmail>();
		private string mContactEmail;
		private string mContactName;
		private string mContactPhone;
		private string mContactTitle;
		private TimsRelayCommand mSaveCommand;
		private Customer mCustomer;
		private CustomerContact mContact;

		public Customer GetCustomer() => mCustomer;

		public void Initialize(CustomerContact customerContact)
		{
            // The title is set before _LoadContact so that a new contact can replace it with
            // "Create Contact".
            PageTitle = "Edit Contact";
            ShowBackIcon = false;
			_LoadContact(customerContact);
		}

		/// <summary>
		/// A cleaned phone of 0 is treated as null, matching how _Save stores it, so an empty phone
		/// against a stored null is not a change. This returns false when the name is blank, or
		/// when name, title, phone and email all equal the stored contact. mContact must already be
		/// loaded through Initialize.
		/// </summary>
		private bool _CanSave()
		{
			long? cleaned = mContactPhone.CleanPhoneNumber();
			if (cleaned == 0)
				cleaned = null;

			return !String.IsNullOrWhiteSpace(ContactName) &&
			       (!(ContactName == mContact.Contact && ContactTitle == mContact.Title &&
			          cleaned == mContact.Phone && ContactEmail == mContact.Email));
		}

		/// <summary>
		/// All problems are collected first and then shown in one dialog. Email and phone are
		/// checked only when they are non-empty, and the phone must keep exactly 10 digits after
		/// non-digits are removed.
		/// </summary>
		private bool _ContactVerified()
		{
			List<String> errors = new List<string>();
			if (String.IsNullOrEmpty(ContactName))
				errors.Add("  - Contact name required");
			if (!String.IsNullOrEmpty(ContactEmail))
			{
				if (!Email.IsValidEmailAddress(ContactEmail))
					errors.Add("  - Email invalid");
			}
			if (!String.IsNullOrEmpty(ContactPhone))
			{
				if (ContactPhone.RemoveNonDigits().NullTrim().Length != 10)
					errors.Add("  - Phone number invalid");
			}
			bool success = errors.Count == 0;
			if (!success)
			{
				StringBuilder errStr = new StringBuilder();
				errStr.AppendLine("Input errors:");
				errStr.AppendLine(String.Empty);
				foreach (String err in errors)
				{
					errStr.AppendLine(err);
				}

				DialogManager.Show(new DialogMessage {Title = "Verification Error", Message = errStr.ToString(), ButtonAcceptText = "OK"});
			}
			return success;
		}

		/// <summary>
		/// This writes the backing fields directly, so no property-change notifications or
		/// CanExecute re-queries fire. A null phone is shown as an empty string. It throws if the
		/// contact's customer is not found locally.
		/// </summary>
		private void _LoadContact(CustomerContact contact)
		{
			mContact = contact;
			mContactName = contact.Contact;
			mContactTitle = contact.Title;
			mContactEmail = contact.Email;
			mContactPhone = contact.Phone == null ? String.Empty : contact.Phone.ToString();

			if (contact.IsNewContact == true)
				PageTitle = "Create Contact";

			mCustomer = CustomerDataAccess.Select(mContact.CustomerId);
			if (mCustomer == null)
				throw new NullReferenceException("Customer null in contact edit page");
		}

		private async Task _Save()
		{
			if (_ContactVerified())
			{
				// mContact is the object passed to Initialize and is changed before the remote
				// call. Its old values are kept so they can be restored when the save does not
				// happen.
				var oldName = mContact.Contact;
				var oldTitle = mContact.Title;
				var oldPhone = mContact.Phone;
				var oldEmail = mContact.Email;
				bool saved = false;
				mContact.Contact = ContactName.NullTrim();
				// An empty title or email is stored as null rather than as an empty string.
				mContact.Title = String.IsNullOrEmpty(ContactTitle.NullTrim()) ? null : mContactTitle.NullTrim();
				mContact.Phone = mContactPhone.CleanPhoneNumber();
				mContact.Email = String.IsNullOrEmpty(ContactEmail) ? null : ContactEmail.NullTrim();
				// A phone that cleans to 0 is stored as null, which keeps _CanSave and
				// ConfirmOnBack comparisons consistent.
				mContact.Phone = mContact.Phone == 0 ? null : mContact.Phone;

				if (mContact.IsNewContact == true) //create
				{
					UserDialogs.ShowLoading("Creating contact...");
					var result = await AccountsManager.CreateContact(mContact);

					UserDialogs.HideLoading();

					// On an authorization failure, neither the success path nor the error dialog
					// runs. saved stays false, so the fields are rolled back.
					if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
					{
						if (result.Success && result.Value != null && result.Value.Any())
						{
							var newContact = result.Value.First();
							saved = true;
							// saved is set before the queued work runs, so the rollback below is
							// skipped. The local list update, the save and the navigation all
							// happen later on the main thread.
							ThreadCoordinator.BeginInvokeOnMainThread(() =>
							{
								mCustomer.Contacts.Add(newContact);
								CustomerDataAccess.Save(mCustomer);

								// Back is called inside the queued local update, after the local
								// save has run.
								Back(new ForceRefreshData());
							});
						}
						else
							DialogManager.Show(new DialogMessage
							{
								Title = "Create Contact",
								Message = $"Creating contact failed with the error: {result.Message}",
								ButtonAcceptText = "OK"
							});
					}
				}
				else //update
				{
					UserDialogs.ShowLoading("Updating contact...");

					var result = await AccountsManager.UpdateContact(mContact);

					UserDialogs.HideLoading();
					if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
					{
						if (result.Success && result.Value != null && result.Value.Any())
						{
							saved = true;
							ThreadCoordinator.BeginInvokeOnMainThread(() =>
							{
								// The local entry is matched by DefaultCustContactId and replaced.
								// If no entry matches, nothing is saved locally, but the page
								// still goes back.
								var currContact =
									mCustomer.Contacts.FirstOrDefault(contact =>
										contact.DefaultCustContactId == mContact.DefaultCustContactId);
								if (currContact != null)
								{
									mCustomer.Contacts.Remove(currContact);
									mCustomer.Contacts.Add(mContact);
									CustomerDataAccess.Save(mCustomer);
								}

								Back(new ForceRefreshData());
							});
						}
						else
							DialogManager.Show(new DialogMessage
							{
								Title = "Update Contact",
								Message = $"Updating contact failed with the error: {result.Message}",
								ButtonAcceptText = "OK"
							});
					}
				}
				
				if (!saved)
				{
					mContact.Contact = oldName;
					mContact.Title = oldTitle;
					mContact.Phone = oldPhone;
					mContact.Email = oldEmail;
				}
			}
			// The lock is released even when validation fails, so the user can correct the input
			// and save again.
			ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSaveCommand.Name));
		}
	}
}
