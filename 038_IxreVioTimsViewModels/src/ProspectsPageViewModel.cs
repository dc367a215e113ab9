/*
 * Backs a prospects list page with two tabs: prospects stored on the device ("my prospects") and
 * prospects found by a server search ("all prospects"). Initialize creates both caches, restores
 * the saved address type, fills the local list and checks for a pending saved order. Refresh
 * messages, page appearance and forced refreshes all go through _LoadProspects, which rebuilds the
 * local list only when the customer refresh time has changed. FinalizeListItems picks the cache
 * for the current PageMode, and the base class then filters and sorts it through
 * GetFilteredListItems and SortFinalizedListItems. Commands are guarded by ActionLockCoordinator,
 * and dialog callbacks release the lock.
 */
#region Usings

using Acr.UserDialogs;
using IxreVio.MobileCore.BusinesLogic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.RefreshData;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using FormsDevice = Xamarin.Forms.Device;

#endregion

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// List items are ICustomerViewModel wrappers, and CustomersRefreshedMessage is the message
    /// whose payload LoadRefreshedData receives.
    /// </summary>
    public class ProspectsPageViewModel : BaseRefreshListPageHelperViewModel<ICustomerViewModel, CustomersRefreshedMessage, ViewModelHelper>
	{
		#region Public Properties

		/// <summary>
		/// Property for add prospect command
		/// </summary>
		public TimsRelayCommand AddProspectCommand => mAddProspectCommand ?? (mAddProspectCommand = new TimsRelayCommand(() =>
		{
			// Runs only while this command's action URI is unlocked, so repeated taps cannot
			// navigate twice.
			if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mAddProspectCommand.Name)))
			{
				NavigateForward(DestinationMappings.AddProspectPage);
			}
		}));

		/// <summary>
		/// Gets whether or not adding new prospects is allowed
		/// </summary>
		public bool CanAddProspect => StaticConfiguration.Application.IsSalesPipelineSystemEnabled && ViewModelHelper.LocalSettings.Authorizations.Contains(Authorizations.AddProspects);

		/// <summary>
		/// Gets or sets whether or not to allow search all customers
		/// </summary>
		public bool CanSearchAllCustomers { get; set; }

		/// <summary>
		/// Gets or sets the ProspectsPageMode
		/// </summary>
		public ProspectsPageMode PageMode
		{
			get => mPageMode;
			set => Set(() => PageMode, ref mPageMode, value);
		}

		/// <summary>
		/// Gets text for refresh label
		/// </summary>
		public override string RefreshText
		{
			get
			{
				// All-prospects results come from a live search rather than the local customer
				// refresh, so that tab shows an empty refresh label.
				if (PageMode != ProspectsPageMode.AllProspects)
				{
					return DataFormatter.FormatRefreshText(IsRefreshing, ViewModelHelper.LocalSettings.LastCustomerRefreshTime);
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Gets the ShowSavedOrder command
		/// </summary>
		public TimsRelayCommand SavedOrderCommand
		{
			get
			{
				return mSavedOrderCommand ?? (mSavedOrderCommand = new TimsRelayCommand(() =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSavedOrderCommand.Name)))
					{
						// The specific type appears as-is in the title and lower-cased in the
						// message, e.g. "Saved X" and "a saved x".
						var orderType = mSavedOrder.ToSpecificType();
						var orderTypeLower = orderType.ToLower();

						var customerType = mSavedOrder.Customer.ToSpecificType().ToLower();

						// YES resumes the order, NO discards the stored order, and CANCEL only
						// releases the lock.
						DialogManager.Show(new DialogQuestion
						{
							AcceptAction = () => 
							{
								// The order page reads these shared instances, so they are set
								// before navigating, and any transfer location is cleared first.
								CurrentTransferLocation.Instance = null;
								CurrentCustomer.Instance = mSavedOrder.Customer;
								CurrentOrder.Instance = mSavedOrder;

								var orderPageModel = new OrderPageModel
								{
									IsEditMode = false
								};

								NavigateForward(DestinationMappings.OrderPage, orderPageModel);
								
							},
							DeclineAction = () => 
							{
								// Deleting the persisted order means _CheckForSavedOrder will not
								// find it again, and the flag drops the saved-order prompt now.
								SavedOrderExists = false;
								ApplicationDataAccess.Delete(ApplicationDataAccessKeyType.Order);
								ActionLockCoordinator.UnlockAction(BuildActionUri(mSavedOrderCommand.Name));
							},
							NeutralAction = () => 
							{
								ActionLockCoordinator.UnlockAction(BuildActionUri(mSavedOrderCommand.Name));
							},
							ButtonNeutralText = "CANCEL",
							ButtonAcceptText = "YES",
							ButtonDeclineText = "NO",
							Message = $"There is a saved {orderTypeLower} for {customerType} {mSavedOrder.Customer.CustomerCode}.  Would you like to resume creating this {orderTypeLower}?",
							Title = $"Saved {orderType}"
						});
					}
				}));
			}
		}

		/// <summary>
		/// Gets or sets whether a saved order exists
		/// </summary>
		public bool SavedOrderExists
		{
			get => mSavedOrderExists;
			set => Set(() => SavedOrderExists, ref mSavedOrderExists, value);
		}

		/// <summary>
		/// Gets the search bar place holder text
		/// </summary>
		public override string SearchBarPlaceholderText
		{
			get
			{
				// Only the all-prospects tab runs a server search; the local tab just filters the
				// cached list.
				if (PageMode == ProspectsPageMode.AllProspects)
				{
					return "Filter and search prospects";
				}

				return "Filter prospects";
			}
		}

		/// <summary>
		/// Returns the customer search type
		/// </summary>
		public string SearchModeText => ViewModelHelper.LocalSettings.CustomerSearchType.ToDescription();

		/// <summary>
		/// Tab command
		/// </summary>
		public RelayCommand<object> TabCommand => mTabCommand ?? (mTabCommand = new RelayCommand<object>(newMode =>
		{
			// newMode must unbox to ProspectsPageMode. Tapping the current tab does nothing, which
			// avoids rebuilding the list.
			var mode = (ProspectsPageMode)newMode;
			if(mode != PageMode)
				_SwitchModes(mode);
		}));

		/// <summary>
		/// Property for toggle search mode command
		/// </summary>
		public TimsRelayCommand ToggleSearchModeCommand => mToggleSearchModeCommand ?? (mToggleSearchModeCommand = new TimsRelayCommand(() =>
		{
			if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mToggleSearchModeCommand.Name)))
			{
				// The chosen value is cast straight to CustomerSearchType, so the prompt order
				// must match the enum's values.
				DialogManager.Show(new DialogActionSheet()
				{
					Title = "Search/Filter Mode",
					Prompts = new List<string>
					{
						CustomerSearchType.BillToName.ToDescription(),
						CustomerSearchType.ShipToName.ToDescription(),
						CustomerSearchType.Both.ToDescription()
					},
					SelectedAction = selectedAction =>
					{
						// The address type is applied on the main thread because it changes bound
						// items and properties.
						ThreadCoordinator.BeginInvokeOnMainThread(() =>
							{
								ViewModelHelper.LocalSettings.CustomerSearchType =
									(CustomerSearchType)selectedAction;
								// The address type picks which name is used for filtering and
								// sorting; Both maps to the contact address.
								switch (ViewModelHelper.LocalSettings.CustomerSearchType)
								{
									case CustomerSearchType.BillToName:
										mAddressType = AddressType.Billing;
										break;
									case CustomerSearchType.ShipToName:
										mAddressType = AddressType.Shipping;
										break;
									case CustomerSearchType.Both:
										mAddressType = AddressType.ContactAddress;
										break;
								}

								// Every cached view model in both tabs is updated, so switching
								// tabs later shows consistent names.
								foreach (var viewModel in mAllProspects)
								{
									viewModel.DesiredAddressType = mAddressType;
								}

								foreach (var viewModel in mMyProspects)
								{
									viewModel.DesiredAddressType = mAddressType;
								}

								// Persisted so Initialize restores the same address type next
								// time.
								ViewModelHelper.LocalSettings.AddressType = mAddressType;

								ActionLockCoordinator.UnlockAction(BuildActionUri(mToggleSearchModeCommand.Name));

								RaisePropertyChanged(() => SearchModeText);
								// Both the filter and the sort depend on mAddressType, so the
								// finalized list is rebuilt.
								FinalizeListItems();
							}
						);
					},
					CancelledAction =
						() => { ActionLockCoordinator.UnlockAction(BuildActionUri(mToggleSearchModeCommand.Name)); }
				});
			}
		}));

		/// <summary>
		/// Initializes view model properties
		/// </summary>
		public void Initialize()
		{
			//Set custom view model properties
			PageTitle = "Prospects";
			// Both caches must exist before the toggle command or FinalizeListItems iterate or
			// assign them.
			mAllProspects = new List<ICustomerViewModel>();
			mMyProspects = new List<ICustomerViewModel>();
            // Restores the address type chosen earlier through the search-mode sheet.
            mAddressType = ViewModelHelper.LocalSettings.AddressType;
            CanSearchAllCustomers = StaticConfiguration.Application.CanSearchAllCustomers;

			//Check for refreshing
			CheckRefreshingProperty = (() =>
			{
                // Until customers have been loaded at least once, the page is reported as
                // refreshing.
                if (!ViewModelHelper.LocalSettings.AreCustomersLoaded)
                {
                    return true;
                }

                return false;
			});

			// The local list is loaded first, then the pending order is read for the saved-order
			// prompt.
			_LoadProspects();
			_CheckForSavedOrder();
		}

		/// <summary>
		/// load refresh data
		/// </summary>
		/// <param name="message"></param>
		public override void LoadRefreshedData(CustomersRefreshedMessage message)
		{
			// Refresh results only matter to the local tab; in all-prospects mode the message is
			// ignored until the next _LoadProspects.
			if (PageMode == ProspectsPageMode.MyProspects)
			{
				if (message.IsAuthorizationFailure)
				{
					HandleAuthorizationFailure(NavigateForward);
				}
				else if (message.IsSuccess)
				{
					// The message carries all customers; _LoadProspects keeps only the prospects.
					_LoadProspects(message.Value);
				}
				else
				{
					DialogManager.Show(new DialogMessage
					{
						ButtonAcceptText = "OK",
						Message = message.Message,
						Title = "Prospects Refresh Failure"
					});
				}
			}
		}

		/// <summary>
		/// Called when Prospects page appearing
		/// </summary>
		public override void OnPageAppearing()
		{
			base.OnPageAppearing();

			// Clears the selected customer when returning from a detail or order page.
			CurrentCustomer.Instance = null;
			// Cheap when nothing changed, because the refresh-time guard skips the rebuild.
			_LoadProspects();

			//Raise refresh-related properties if needed
			if (!IsInitialPageAppearance)
			{
				RaiseRefreshProperties();
			}
		}

		/// <summary>
		/// Refresh data
		/// </summary>
		/// <param name="data"></param>
		public override void Refresh(object data)
		{
			base.Refresh(data);

			var refreshData = data as ForceRefreshData;
			if (refreshData != null)
			{
				// Resetting to the default DateTime makes the time differ from the stored refresh
				// time, forcing the rebuild below unless that time is also default.
				mSavedCustomerRefreshTime = new DateTime();
				_LoadProspects();
			}
		}

		/// <summary>
		/// Refresh data
		/// </summary>
		/// <returns></returns>
		public override async Task RefreshData()
		{
			// Only starts the download; this method does not read the downloaded customers.
			await AccountsManager.DownloadCustomersForApplicationSalespersons().ConfigureAwait(false);
		}

		/// <summary>
		/// Register for relevant messages
		/// </summary>
		public override void RegisterMessages()
		{
			//Call base
			base.RegisterMessages();

			//MapButtonTappedMessage
			Messenger.Register<ViewCustomerAddressMessage>(this,
				message =>
				{
					// The lock is keyed by the message type name and released with a delay by the
					// mapping methods.
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ViewCustomerAddressMessage))))
					{
						// A fresh view model carries the current address type, so its
						// AddressToMapType reflects the user's search mode.
						_MapAddress(new CustomerViewModel(message.Customer)
						{
							DesiredAddressType = mAddressType
						});
					}
				});
		}

		/// <summary>
		/// Search
		/// </summary>
		/// <returns></returns>
		public override async Task Search()
		{
			//Search all prospects
			if (PageMode == ProspectsPageMode.AllProspects)
			{
				// Short queries are rejected before any network call; a query one character under
				// the allowed length gets the too-short dialog.
				if (FilterText.Length >= CoreConstants.AllowedSearchLength(SearchType.Prospect))
				{
					//Clear cache
					mAllProspects = new List<ICustomerViewModel>();
					FinalizeListItems();

					UserDialogs.ShowLoading("Searching prospects...");
					// Awaited without ConfigureAwait, so the list updates below resume on the
					// calling context.
					var allProspectsResult =
						await
							AccountsManager.SearchTimsProspects(FilterText,
								ViewModelHelper.LocalSettings.CustomerSearchType);

					//Check for authorization failures
					if (!TryHandleAuthorizationFailure(allProspectsResult.ErrorCode, NavigateForward))
					{
						//Check for success
						if (allProspectsResult.Success)
						{
							//Check for customers
							if (allProspectsResult.Value != null && allProspectsResult.Value.Any())
							{
								// Each result gets the current address type and the shared tap
								// command so it behaves like a local item.
								foreach (var customer in allProspectsResult.Value)
								{
									mAllProspects.Add(new CustomerViewModel(customer)
									{
										DesiredAddressType = mAddressType,
										ListItemTappedCommand = ListItemTappedCommand
									});
								}
							}
							else
							{
								// Loading is hidden before the dialog so the two do not overlap;
								// hiding again below is harmless.
								UserDialogs.HideLoading();
								DialogManager.Show(new DialogMessage
								{
									Title = "Prospects Search",
									Message = "No prospects found",
									ButtonAcceptText = "OK"
								});
							}
						}
						else
						{
							UserDialogs.HideLoading();
							DialogManager.Show(new DialogMessage
							{
								Title = "Prospects Search Failure",
								Message = allProspectsResult.Message,
								ButtonAcceptText = "OK"
							});
						}
					}

					//FinalizeListItems
					FinalizeListItems();

					UserDialogs.HideLoading();
				}
				else
				{
					DialogManager.Show(DialogMessageBuilder.BuildSearchQueryTooShortMessage(SearchType.Prospect));
				}
			}
			else //Call base
			{
				// The local tab uses the base search behaviour.
				base.Search();
			}
		}

		/// <summary>
		/// Unregister messages
		/// </summary>
		public override void UnregisterMessages()
		{
			//Call base
			base.UnregisterMessages();

			//MapButtonTappedMessage
			Messenger.Unregister<ViewCustomerAddressMessage>(this);
		}

		#endregion

		#region Private API

		/// <summary>
		/// Checks for saved orders
		/// </summary>
		private void _CheckForSavedOrder()
		{
			// A null result means no pending order, which hides the saved-order prompt.
			mSavedOrder = ApplicationDataAccess.SelectPendingOrder();

			// Drives the saved-order prompt, which SavedOrderCommand handles.
			SavedOrderExists = mSavedOrder != null;
		}

		/// <summary>
		/// Loads prospects
		/// </summary>
		private void _LoadProspects(List<Customer> customers = null)
		{
			// Rebuilds only when customers exist locally and the refresh time differs from the one
			// last loaded; two calls with the same refresh time rebuild once.
			if (ViewModelHelper.LocalSettings.AreCustomersLoaded &&
				mSavedCustomerRefreshTime != ViewModelHelper.LocalSettings.LastCustomerRefreshTime)
			{
				// Prospects come from the refresh payload when given, otherwise from the local
				// database.
				var myProspects = customers != null
					? customers.Where(customer => customer.IsProspect)
					: CustomerDataAccess.SelectMyProspects();

				//Populate my prospects
				mMyProspects = myProspects.Select(prospect => new CustomerViewModel(prospect)
				{
					DesiredAddressType = mAddressType,
					ListItemTappedCommand = ListItemTappedCommand
				}).Cast<ICustomerViewModel>().ToList();
				// The new list replaces the item source, and the filter text is then cleared.
				ListItems = mMyProspects;

				//Clear search
				ClearFilterText();

				//Set last refresh time
				mSavedCustomerRefreshTime = ViewModelHelper.LocalSettings.LastCustomerRefreshTime;
			}
		}

		/// <summary>
		/// Maps address
		/// </summary>
		/// <param name="customerViewModel"></param>
		private void _MapAddress(CustomerViewModel customerViewModel)
		{
			// When the customer has no single mappable address, the user picks Bill-to or Ship-to.
			if (customerViewModel.AddressToMapType == AddressToMapType.Indeterminate)
			{
				// The lock is released before the sheet opens, so cancelling the sheet leaves
				// nothing locked.
				ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(nameof(ViewCustomerAddressMessage)));

				//Show action sheet
				DialogManager.Show(new DialogActionSheet
				{
					Title = "Address to Map",
					Prompts = new List<string> { "Bill-to", "Ship-to" },
					SelectedAction = selectedAction =>
					{
						// Index 0 is "Bill-to", so it selects the billing address.
						_ViewCustomerAddressOnMap(customerViewModel, selectedAction == 0);
					}
				});
			}
			else
			{
				// With a determined address type, the map opens directly.
				_ViewCustomerAddressOnMap(customerViewModel, customerViewModel.AddressToMapType == AddressToMapType.Billing);
			}
		}

	    /// <summary>
	    /// Switches tabs
	    /// </summary>
	    /// <param name="newMode"></param>
	    private void _SwitchModes(ProspectsPageMode newMode)
	    {
	        // SearchBarPlaceholderText and RefreshText are computed from PageMode, so they are
	        // raised by hand after the list is rebuilt for the new tab.
	        PageMode = newMode;
	        FinalizeListItems();
	        RaisePropertyChanged(() => SearchBarPlaceholderText);
	        RaisePropertyChanged(() => RefreshText);
        }

        /// <summary>
        /// Method for ViewCustomerAddress command
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="useBilling"></param>
        private void _ViewCustomerAddressOnMap(CustomerViewModel viewModel, bool useBilling)
		{
			var currentAddressType = useBilling
				? AddressType.Billing
				: AddressType.Shipping;

			// Without a stored position, a map URI built from an empty string is opened instead.
			var position = viewModel.Customer.GetGeolocationPosition(currentAddressType);
			var uri = position != null
				? ViewModelMapHelper.GetMapUri(position, viewModel.Customer.GetFormattedName())
				: ViewModelMapHelper.GetMapUri(string.Empty);

			UserDialogs.ShowLoading("Loading map...");

            try
            {
                // Any failure to open the URI is swallowed, so the loading indicator is hidden and
                // the lock released either way.
                FormsDevice.OpenUri(new Uri(uri));
            }
            catch (Exception)
            {
            }

            UserDialogs.HideLoading();

			// The delayed unlock keeps a quick second tap from opening another map.
			ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(nameof(ViewCustomerAddressMessage)));
		}

	    #endregion

		#region Protected API

		/// <summary>
		/// Finalizes list items according to search filter
		/// </summary>
		protected override void FinalizeListItems()
		{
			// The base finalization filters and sorts whichever cache matches the current tab.
			ListItems = PageMode == ProspectsPageMode.AllProspects ? mAllProspects : mMyProspects;

			base.FinalizeListItems();
		}

		/// <summary>
		/// Gets filtered list items
		/// </summary>
		/// <returns></returns>
		protected override List<ICustomerViewModel> GetFilteredListItems()
		{
			// The filter text is trimmed, and matching uses the current address type's names.
			return ListItems.Where(customer => customer.Filter(FilterText.NullTrim(), mAddressType)).ToList();
		}

		/// <summary>
		/// Called when there is an item selected
		/// </summary>
		protected override void ItemSelectedAction()
		{
			// Selection is ignored during a refresh and while the action lock is held.
			if (!IsRefreshing && ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
			{
				//Handle last refresh data reset
				var lastRefreshDate = SelectedViewModel.Customer.LastRefreshDates[RefreshType.Prospect];
				// All refresh markers are reset except the prospect one, which is saved and put
				// back.
				SelectedViewModel.Customer.ResetRefreshTypes();
				SelectedViewModel.Customer.LastRefreshDates[RefreshType.Prospect] = lastRefreshDate;

				//Select customer
				CurrentCustomer.Instance = ModelMapper.CopyObject(SelectedViewModel.Customer);

				//Navigate
				NavigateForward(DestinationMappings.ProspectDetailPage);

				// Clearing the selection lets the same row be selected again after returning.
				SelectedViewModel.IsSelected = false;
				SelectedViewModel = null;
			}
		}

		/// <summary>
		/// Sorts finalized list items
		/// </summary>
		protected override void SortFinalizedListItems()
		{
			// Higher Priority sorts first, but only when both customers have had a prospect
			// lookup; priorities 3 and 1 order the 3 first.
			FinalizedListItems.Sort((thisObj, objToCompareTo) =>
			{
				var compareValue = 0;
				if(thisObj
					.Customer
					.HasProspectLookupOccurred &&
					objToCompareTo.
					Customer.
					HasProspectLookupOccurred)
				{
					//Priority
					compareValue = objToCompareTo.
						Customer.
						Priority.
						CompareTo(thisObj.Customer.Priority);
				}

				if (compareValue == 0)
				{
					// Ties, or items without lookups, fall back to ascending upper-case name:
					// shipping name in ship-to mode, otherwise the formatted name.
					compareValue = mAddressType == AddressType.Shipping
						? string.Compare(thisObj.FormattedShippingNameUpper, objToCompareTo.FormattedShippingNameUpper)
						: string.Compare(thisObj.FormattedNameUpper, objToCompareTo.FormattedNameUpper);
				}
				return compareValue;
			});
		}

		#endregion

		#region Protected Properties

		/// <summary>
		/// Each dependency is resolved lazily on first access through its LazyDependency field.
		/// </summary>
		protected IAccountsManager AccountsManager { get { return mAccountsManager.Value; } }
		protected IApplicationDataAccess ApplicationDataAccess { get { return mApplicationDataAccess.Value; } }
		protected ICustomerDataAccess CustomerDataAccess { get { return mCustomerDataAccess.Value; } }
		protected ISalespersonDataAccess SalespersonDataAccess { get { return mSalespersonDataAccess.Value; } }

		#endregion

		#region Members

		/// <summary>
		/// Dependencies
		/// </summary>
		private readonly MobileCore.IocService.LazyDependency<IAccountsManager> mAccountsManager = new MobileCore.IocService.LazyDependency<IAccountsManager>();
		private readonly MobileCore.IocService.LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new MobileCore.IocService.LazyDependency<IApplicationDataAccess>();
		private readonly MobileCore.IocService.LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new MobileCore.IocService.LazyDependency<ICustomerDataAccess>();
		private readonly MobileCore.IocService.LazyDependency<ISalespersonDataAccess> mSalespersonDataAccess = new MobileCore.IocService.LazyDependency<ISalespersonDataAccess>();

		/// <summary>
		/// Command
		/// </summary>
		private TimsRelayCommand mAddProspectCommand;
		private ProspectsPageMode mPageMode;
        private TimsRelayCommand mSavedOrderCommand;
        private bool mSavedOrderExists;
        private RelayCommand<object> mTabCommand;
        private TimsRelayCommand mToggleSearchModeCommand;

        /// <summary>
        /// Generic members
        /// </summary>
        private AddressType mAddressType;
		/// <summary>
		/// Refresh time of the last local rebuild; _LoadProspects compares it against the stored
		/// customer refresh time.
		/// </summary>
		private DateTime mSavedCustomerRefreshTime;
		/// <summary>
		/// Holds server search results for the all-prospects tab, replaced on every search.
		/// </summary>
		private List<ICustomerViewModel> mAllProspects;
		/// <summary>
		/// Holds wrappers for locally stored prospects, rebuilt by _LoadProspects.
		/// </summary>
		private List<ICustomerViewModel> mMyProspects;
		/// <summary>
		/// Pending order read during Initialize; SavedOrderCommand resumes or discards it.
		/// </summary>
		private Order mSavedOrder;

		#endregion
	}
}
