/*
 * Shows the user's own customers or server search results on one list page, switched by a tab that
 * sets PageMode. The own-customers list is built from local customer data or from a refresh
 * message. The search-results list is filled by AccountsManager.SearchCustomers. FinalizeListItems
 * picks the list for the current mode, then filtering and sorting run on it. The chosen address
 * type (billing, shipping or both) is shared by filtering, sorting, mapping and every customer
 * view model. Initialize must run before the other members, because it creates both lists and
 * reads the saved address type. Commands and message handlers check ActionLockCoordinator before
 * acting, so the same action cannot run twice at once.
 */
using IxreVio.MobileCore.BusinesLogic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Geolocation;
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
using AddressType = IxreVio.MobileCore.Models.Enums.AddressType;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// List items are ICustomerViewModel instances, and refreshes arrive as
    /// CustomersRefreshedMessage through LoadRefreshedData.
    /// </summary>
    public class CustomersPageViewModel : BaseRefreshListPageHelperViewModel<ICustomerViewModel, CustomersRefreshedMessage, ViewModelHelper>
    {
    #region AutoProperties

        /// <summary>
        /// Copied from StaticConfiguration.Application in Initialize; nothing else in this class
        /// changes it.
        /// </summary>
        public bool                 CanSearchAllCustomers { get; set; }

    #endregion


    #region Properties

        public string ErrorMessage
        {
            get { return mErrorMessage; }
            set { Set(() => ErrorMessage, ref mErrorMessage, value); }
        }

        public CustomersPageMode PageMode
        {
            get { return mPageMode; }
            set { Set(() => PageMode, ref mPageMode, value); }
        }

        public override string RefreshText
        {
            get
            {
                // Only the own-customers mode has a refresh text, because RefreshData downloads
                // customers only in that mode; AllCustomers gets an empty string.
                return PageMode == CustomersPageMode.MyCustomers ? DataFormatter.FormatRefreshText(IsRefreshing, ViewModelHelper.LocalSettings.LastCustomerRefreshTime)
                                                                 : string.Empty;
            }
        }

        public TimsRelayCommand SavedOrderCommand
        {
            get
            {
                // Built once and cached. The action lock is released on decline and cancel; the
                // accept path navigates to the order page instead.
                return mSavedOrderCommand ?? (mSavedOrderCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSavedOrderCommand.Name)))
                    {
                        // The specific type is used unchanged in the title and lowercased inside
                        // the message text.
                        var savedOrderType = mSavedOrder.ToSpecificType();
                        var actionType     = savedOrderType.ToLower();
                        var billto         = mSavedOrder.Customer.ToSpecificType().ToLower();

                        // YES resumes the saved order, NO discards it, and CANCEL leaves it stored
                        // and only releases the lock.
                        DialogManager.Show(new DialogQuestion
                        {
                            AcceptAction = () =>
                            {
                                // The global current customer and order are set to the saved
                                // order, and any transfer location is cleared, before navigating
                                // with IsEditMode false.
                                CurrentTransferLocation.Instance = null;
                                CurrentCustomer.Instance = mSavedOrder.Customer;
                                CurrentOrder.Instance    = mSavedOrder;

                                NavigateForward(DestinationMappings.OrderPage, new OrderPageModel { IsEditMode = false });
                            },
                            DeclineAction = () =>
                            {
                                // NO hides the saved-order indicator and deletes the stored order
                                // from application data.
                                SavedOrderExists = false;
                                ApplicationDataAccess.Delete(ApplicationDataAccessKeyType.Order);
                                ActionLockCoordinator.UnlockAction(BuildActionUri(mSavedOrderCommand.Name));
                            },
                            NeutralAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mSavedOrderCommand.Name)),
                            ButtonNeutralText = "CANCEL",
                            ButtonAcceptText = "YES",
                            ButtonDeclineText = "NO",
                            Message = "There is a saved " + actionType + " for " + billto + " " + mSavedOrder.Customer.CustomerCode + ".  Would you like to resume creating this " + actionType + "?",
                            Title = "Saved " + savedOrderType
                        });
                    }
                }));
            }
        }

        public bool SavedOrderExists
        {
            get { return mSavedOrderExists; }
            set { Set(() => SavedOrderExists, ref mSavedOrderExists, value); }
        }

        public override string SearchBarPlaceholderText
        {
            get { return PageMode == CustomersPageMode.AllCustomers ? "Filter and search customers" : "Filter customers"; }
        }

        public string SearchModeText
        {
            get { return ViewModelHelper.LocalSettings.CustomerSearchType.ToDescription(); }
        }

        public RelayCommand<object> TabCommand
        {
            get
            {
                return mTabCommand ?? (mTabCommand = new RelayCommand<object>(newMode =>
                {
                    // The command parameter must be a boxed CustomersPageMode, or the unboxing
                    // cast throws.
                    CustomersPageMode selectedMode = (CustomersPageMode)newMode;
                                    
                    // Tapping the tab that is already active does nothing, so the list is not
                    // rebuilt.
                    if(selectedMode != PageMode)
                    {
                        _SwitchModes(selectedMode);
                    }
                }));
            }
        }

        public TimsRelayCommand ToggleSearchModeCommand
        {
            get
            {
                return mToggleSearchModeCommand ?? (mToggleSearchModeCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mToggleSearchModeCommand.Name)))
                    {
                        // The index of the chosen prompt is cast straight to CustomerSearchType,
                        // so the prompt order must match the enum's numeric values.
                        DialogManager.Show(new DialogActionSheet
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
                                // Bound properties and list items are changed here, so the work is
                                // moved to the main thread.
                                ThreadCoordinator.BeginInvokeOnMainThread(() =>
                                {
                                    ViewModelHelper.LocalSettings.CustomerSearchType = (CustomerSearchType)selectedAction;

                                    // A value outside the three cases leaves mAddressType
                                    // unchanged.
                                    switch (ViewModelHelper.LocalSettings.CustomerSearchType)
                                    {
                                        case CustomerSearchType.BillToName:
                                            mAddressType = AddressType.Billing;
                                            break;
                                        case CustomerSearchType.ShipToName:
                                            mAddressType = AddressType.Shipping;
                                            break;
                                        case CustomerSearchType.Both:
                                            mAddressType = AddressType.Both;
                                            break;
                                    }

                                    // Both lists are updated, so switching tabs later shows the
                                    // new address type without a reload.
                                    foreach (var customer in mAllCustomersList)
                                    {
                                        customer.DesiredAddressType = mAddressType;
                                    }

                                    foreach (var customer in mMyCustomersList)
                                    {
                                        customer.DesiredAddressType = mAddressType;
                                    }

                                    // The address type is saved in settings so that Initialize
                                    // restores it next time.
                                    ViewModelHelper.LocalSettings.AddressType = mAddressType;
                                    ActionLockCoordinator.UnlockAction(BuildActionUri(mToggleSearchModeCommand.Name));

                                    RaisePropertyChanged(() => SearchModeText);

                                    // Filtering in GetFilteredListItems and sorting in
                                    // SortFinalizedListItems both depend on mAddressType, so the
                                    // visible list is rebuilt.
                                    FinalizeListItems();
                                });
                            },
                            CancelledAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mToggleSearchModeCommand.Name))
                        });
                    }
                }));
            }
        }

    #endregion


    #region Methods

        /// <summary>
        /// Both lists must exist before _LoadCustomers runs, and before the search-mode command
        /// loops over them.
        /// </summary>
        public void Initialize()
        {
            PageTitle = "Customers";

            mAllCustomersList   = new List<ICustomerViewModel>();
            mMyCustomersList    = new List<ICustomerViewModel>();

            mAddressType = ViewModelHelper.LocalSettings.AddressType;
            CanSearchAllCustomers = StaticConfiguration.Application.CanSearchAllCustomers;

            // While the customers-loaded flag is false, the base class is told the page is still
            // refreshing.
            CheckRefreshingProperty = () => !ViewModelHelper.LocalSettings.AreCustomersLoaded;

            // Passing null makes _LoadCustomers read the customers from CustomerDataAccess instead
            // of from a message.
            _LoadCustomers(null);
            _CheckForSavedOrder();
        }

        /// <summary>
        /// Refresh results are ignored while the search-results tab is shown, so they cannot
        /// replace that list.
        /// </summary>
        public override void LoadRefreshedData(CustomersRefreshedMessage message)
        {
            if(PageMode == CustomersPageMode.MyCustomers)
            {
                if(message.IsAuthorizationFailure)
                {
                    // On an authorization failure, HandleAuthorizationFailure takes over with
                    // NavigateForward and nothing is loaded.
                    HandleAuthorizationFailure(NavigateForward);
                    return;
                }

                if (message.IsSuccess)
                {
                    // The message value takes the place of the local data; prospects in it are
                    // filtered out by _LoadCustomers.
                    _LoadCustomers(message.Value);
                }
                else
                {
                    DialogManager.Show(new DialogMessage
                    {
                        ButtonAcceptText = "OK",
                        Message = message.Message,
                        Title = "Customer Refresh Failure"
                    });
                }
            }
        }

        public override void OnPageAppearing()
        {
            base.OnPageAppearing();

            // The current customer and transfer location are cleared each time this page appears,
            // so no earlier selection carries over.
            CurrentCustomer.Instance         = null;
            CurrentTransferLocation.Instance = null;

            // _LoadCustomers rebuilds the list only when the saved refresh time has changed since
            // the last load.
            _LoadCustomers(null);

            // On the first appearance the refresh properties are not raised here.
            if (!IsInitialPageAppearance)
            {
                RaiseRefreshProperties();
            }

            UserDialogs.HideLoading();
        }

        public override async Task RefreshData()
        {
            if (PageMode == CustomersPageMode.MyCustomers)
            {
                // With ConfigureAwait(false), any code after this await may run off the UI thread.
                await AccountsManager.DownloadCustomersForApplicationSalespersons().ConfigureAwait(false);
            }
        }

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            // The customer is wrapped in a new view model with the current address type, which
            // decides what AddressToMapType _MapAddress sees.
            Messenger.Register<ViewCustomerAddressMessage>(this, message =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ViewCustomerAddressMessage))))
                {
                    _MapAddress(new CustomerViewModel(message.Customer) { DesiredAddressType = mAddressType });
                }
            });
        }

        /// <summary>
        /// In own-customers mode the base class filters the loaded list. In AllCustomers mode the
        /// server is queried, and only when the filter text reaches the minimum length for customer
        /// searches.
        /// </summary>
        public override async Task Search()
        {
            if (PageMode == CustomersPageMode.MyCustomers)
            {
                base.Search();
                return;
            }

            if(FilterText.Length >= CoreConstants.AllowedSearchLength(SearchType.Customer))
            {
                // A new empty list is set and the list finalized, so old results vanish before the
                // await.
                mAllCustomersList = new List<ICustomerViewModel>();

                FinalizeListItems();

                UserDialogs.ShowLoading("Searching customers...");

                Result<List<Customer>> response = await AccountsManager.SearchCustomers(string.Empty,
                                                                                         FilterText,
                                                                                         ViewModelHelper.LocalSettings.CustomerSearchType);

                // When TryHandleAuthorizationFailure handles the error code, no dialogs are shown,
                // but the list is still finalized and loading is hidden below.
                if (!TryHandleAuthorizationFailure(response.ErrorCode, NavigateForward))
                {
                    if (response.Success)
                    {
                        // A null value and an empty list both end in the "No customers found"
                        // dialog.
                        if (response.Value?.Any() == true)
                        {
                            foreach (var customer in response.Value)
                            {
                                mAllCustomersList.Add(new CustomerViewModel(customer)
                                {
                                    DesiredAddressType = mAddressType,
                                    ListItemTappedCommand = ListItemTappedCommand
                                });
                            }
                        }
                        else
                        {
                            // The loading indicator is hidden before the dialog opens, and hidden
                            // again further down on every path.
                            UserDialogs.HideLoading();
                            DialogManager.Show(new DialogMessage
                            {
                                Title = "Customer Search",
                                Message = "No customers found",
                                ButtonAcceptText = "OK"
                            });
                        }
                    }
                    else
                    {
                        UserDialogs.HideLoading();
                        DialogManager.Show(new DialogMessage
                        {
                            ButtonAcceptText = "OK",
                            Message = response.Message,
                            Title = "Customer Search Failure"
                        });
                    }
                }

                // This runs on every server-search path, so the list shows the new results, or
                // stays empty after a failure.
                FinalizeListItems();

                UserDialogs.HideLoading();
            }
            else
            {
                DialogManager.Show(DialogMessageBuilder.BuildSearchQueryTooShortMessage(SearchType.Customer));
            }
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            Messenger.Unregister<ViewCustomerAddressMessage>(this);
        }

    #endregion


    #region Helpers

        private void _CheckForSavedOrder()
        {
            // A null pending order means there is nothing to resume, and the indicator is turned
            // off.
            mSavedOrder = ApplicationDataAccess.SelectPendingOrder();
            SavedOrderExists = mSavedOrder != null;
        }

        private void _LoadCustomers(List<Customer> customers)
        {
            // The list is rebuilt only once customers are loaded and the settings refresh time
            // differs from the last one used. The stored time starts at DateTime.MinValue, so the
            // first load after a refresh goes ahead. A later appearance with the same time skips
            // the rebuild and keeps the list and filter text.
            if (ViewModelHelper.LocalSettings.AreCustomersLoaded && mSavedCustomerRefreshTime != ViewModelHelper.LocalSettings.LastCustomerRefreshTime)
            {
                // A given list has its prospects removed. With null, SelectMyCustomers supplies
                // the list, and no prospect filter is applied here.
                var myCustomers = customers?.Where(customer => customer.IsProspect == false) ?? CustomerDataAccess.SelectMyCustomers();

                mMyCustomersList = myCustomers.Select(customer => new CustomerViewModel(customer)
                {
                    DesiredAddressType    = mAddressType,
                    ListItemTappedCommand = ListItemTappedCommand
                })
                .ToList<ICustomerViewModel>();

                // Always show the my customers on initial load
                ListItems = mMyCustomersList;

                // In case there is any search filter from a previously viewed page
                ClearFilterText();

                // The refresh time is recorded, so later calls skip the rebuild until another
                // refresh changes it.
                mSavedCustomerRefreshTime = ViewModelHelper.LocalSettings.LastCustomerRefreshTime;
            }
        }

        /// <summary>
        /// When the address to map cannot be determined, the user picks one. Prompt index 0
        /// (Bill-to) means billing; any other index means shipping.
        /// </summary>
        private void _MapAddress(CustomerViewModel customerViewModel)
        {
            if (customerViewModel.AddressToMapType == AddressToMapType.Indeterminate)
            {
                // The lock is released with a delay before the sheet opens, so another address
                // request can go through even if the sheet is dismissed without a choice.
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(nameof(ViewCustomerAddressMessage)));

                DialogManager.Show(new DialogActionSheet
                {
                    Title = "Address to Map",
                    Prompts = new List<string> { "Bill-to", "Ship-to" },
                    SelectedAction = selectedAction => _ViewCustomerAddressOnMap(customerViewModel.Customer, selectedAction == 0)
                });
            }
            else
            {
                _ViewCustomerAddressOnMap(customerViewModel.Customer, customerViewModel.AddressToMapType == AddressToMapType.Billing);
            }
        }

        /// <summary>
        /// PageMode is set first, because FinalizeListItems, the placeholder text and the refresh
        /// text all read it.
        /// </summary>
        private void _SwitchModes(CustomersPageMode newMode)
        {
            PageMode = newMode;

            FinalizeListItems();

            RaisePropertyChanged(() => SearchBarPlaceholderText);
            RaisePropertyChanged(() => RefreshText);
        }

        private void _ViewCustomerAddressOnMap(Customer customer, bool useBilling)
        {
            // useBilling true gives the billing address position; false gives the shipping one.
            AddressType addressType         = useBilling ? AddressType.Billing : AddressType.Shipping;
            GeolocationPosition geoLocation = customer.GetGeolocationPosition(addressType);
            // With no geolocation, the map URI is built from an empty string instead of a position
            // and name.
            string uri                      = geoLocation != null ? ViewModelMapHelper.GetMapUri(geoLocation, customer.GetFormattedName()) : ViewModelMapHelper.GetMapUri(string.Empty);

            UserDialogs.ShowLoading("Loading map...");

            // Any exception from building the Uri or opening it is swallowed, so the loading
            // indicator is still hidden and the lock still released.
            try { Device.OpenUri(new Uri(uri)); }
            catch (Exception) { }

            UserDialogs.HideLoading();

            // The delayed unlock ends every map request, including ones chosen from the action
            // sheet.
            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(nameof(ViewCustomerAddressMessage)));
        }

    #endregion


    #region Inherited Methods

        protected override void FinalizeListItems()
        {
            // The list for the current mode is chosen before the base class finalizes it.
            ListItems = PageMode == CustomersPageMode.AllCustomers ? mAllCustomersList : mMyCustomersList;
            base.FinalizeListItems();
        }

        protected override List<ICustomerViewModel> GetFilteredListItems()
        {
            // The filter text is passed through NullTrim, and the address type is passed too, so
            // each customer view model knows which names to match.
            return ListItems.Where(customer => customer.Filter(FilterText.NullTrim(), mAddressType)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            // Selections are ignored while a refresh is running, or while a previous selection
            // still holds the lock.
            if (!IsRefreshing && ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                // AccountsManager prepares the customer before navigating to the detail page.
                AccountsManager.HandleCustomerForNavigation(SelectedViewModel.Customer);

                NavigateForward(DestinationMappings.CustomerDetailPage, true);

                // The selection is cleared after navigating, so the list item does not stay marked
                // as selected.
                SelectedViewModel.IsSelected = false;
                SelectedViewModel = null;
            }
        }

        protected override void SortFinalizedListItems()
        {
            // In shipping mode the list is sorted by the uppercase shipping name, using
            // current-culture comparison. Billing and Both use the base class's sort.
            if(mAddressType == AddressType.Shipping)
            {
                FinalizedListItems.Sort((thisObj, objToCompareTo) =>
                {
                    return string.Compare(thisObj.FormattedShippingNameUpper, objToCompareTo.FormattedShippingNameUpper, StringComparison.CurrentCulture);
                });
            }
            else
            {
                base.SortFinalizedListItems();
            }
        }

    #endregion


    #region Attributes

        /// <summary>
        /// These dependencies are read through the Value of the properties at the end of the class.
        /// </summary>
        private readonly LazyDependency<IAccountsManager>           mAccountsManager           = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<IApplicationDataAccess>     mApplicationDataAccess     = new LazyDependency<IApplicationDataAccess>();
        private readonly LazyDependency<ICustomerDataAccess>        mCustomerDataAccess        = new LazyDependency<ICustomerDataAccess>();
        private readonly LazyDependency<ISalespersonDataAccess>     mSalespersonDataAccess     = new LazyDependency<ISalespersonDataAccess>();

    #endregion


    #region Helper Attributes

        private string      mErrorMessage;
        private CustomersPageMode mPageMode;
        private TimsRelayCommand mSavedOrderCommand;
        private bool                mSavedOrderExists;
        private RelayCommand<object>mTabCommand;
        private TimsRelayCommand mToggleSearchModeCommand;

        /// <summary>
        /// Set in Initialize from settings and changed by the search-mode sheet. Filtering,
        /// sorting, map view models and new list items all use it.
        /// </summary>
        private AddressType         mAddressType;
        /// <summary>
        /// Starts at DateTime.MinValue and holds the last refresh time that _LoadCustomers rebuilt
        /// the list for.
        /// </summary>
        private DateTime            mSavedCustomerRefreshTime;
        /// <summary>
        /// Holds the server search results; Search replaces it with a new list on each valid query.
        /// </summary>
        private List<ICustomerViewModel> mAllCustomersList;
        /// <summary>
        /// Holds the non-prospect customers from the last _LoadCustomers rebuild.
        /// </summary>
        private List<ICustomerViewModel> mMyCustomersList;
        /// <summary>
        /// The pending order from application data, or null; the saved-order command reads it.
        /// </summary>
        private Order mSavedOrder;

    #endregion

        protected IAccountsManager AccountsManager
        {
            get { return mAccountsManager.Value; }
        }

        protected IApplicationDataAccess ApplicationDataAccess
        {
            get { return mApplicationDataAccess.Value; }
        }

        protected ICustomerDataAccess CustomerDataAccess
        {
            get { return mCustomerDataAccess.Value; }
        }

        protected ISalespersonDataAccess SalespersonDataAccess
        {
            get { return mSalespersonDataAccess.Value; }
        }
    }
}
