/*
 * Shows the current customer's cylinder balances in three tabs chosen by PageMode. The rental
 * group and item tabs read the stored balance summaries for the customer code, with items taken
 * from each summary's current cylinders; the tag ID tab reads stored cylinders. Pull to refresh
 * asks the accounts manager for new summaries, and the result comes back as a
 * CylinderBalanceSummaryRefreshedMessage that reloads the list from storage. The RefreshTypes flag
 * for cylinder balance summaries marks a download in progress: RefreshData sets it and
 * CheckRefreshingProperty reads it. Initialize sets the title and refresh wiring and loads the
 * first list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// The current customer's cylinder balances under three tabs: rental groups, items and tag IDs.
    /// A rental group opens its cylinder group, an item its cylinder detail.
    /// </summary>
    public class CylinderSummaryPageViewModel : BaseRefreshListPageViewModel<ICylinderSummaryViewModel, CylinderBalanceSummaryRefreshedMessage>
    {
        #region Fields

        /// <summary>
        /// Dependencies are resolved on first use through the properties below, not when the page
        /// is built.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<ICylinderBalanceSummaryDataAccess> mCylinderBalanceSummaryDataAccess = new LazyDependency<ICylinderBalanceSummaryDataAccess>();
        private readonly LazyDependency<ICylinderDataAccess> mCylinderDataAccess = new LazyDependency<ICylinderDataAccess>();

        private CylinderSummaryPageMode mPageMode;
        private RelayCommand<object> mTabCommand;

        #endregion

        #region Properties

        protected IAccountsManager AccountsManager => mAccountsManager.Value;
        protected ICylinderBalanceSummaryDataAccess CylinderBalanceSummaryDataAccess => mCylinderBalanceSummaryDataAccess.Value;
        protected ICylinderDataAccess CylinderDataAccess => mCylinderDataAccess.Value;

        public CylinderSummaryPageMode PageMode
        {
            get => mPageMode;
            // Set raises the change notification only when the mode actually changes.
            set => Set(() => PageMode, ref mPageMode, value);
        }

        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, CurrentCustomer.Instance.LastRefreshDates[RefreshType.RefreshTypeCylinderBalanceSummaries]);

        public override string SearchBarPlaceholderText => "Filter cylinders";

        /// <summary>
        /// Tapped tabs pass their mode; a new mode rebuilds the list.
        /// </summary>
        public RelayCommand<object> TabCommand => mTabCommand ?? (mTabCommand = new RelayCommand<object>(newMode =>
        {
            // The tab passes a boxed int, which is unboxed and then cast to the mode. A parameter
            // of any other type throws InvalidCastException here.
            var mode = (CylinderSummaryPageMode)(int)newMode;
            // Tapping the tab already shown does nothing, so the list is not rebuilt for no
            // reason.
            if (mode != PageMode)
            {
                PageMode = mode;
                _LoadData();
            }
        }));

        #endregion

        #region Functions

        public void Initialize()
        {
            PageTitle = "Cylinder Balances";

            ExecuteTapToRefresh = true;
            // Reading the shared flag lets the page show it is refreshing even when another page
            // started the summary download.
            CheckRefreshingProperty = () => CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeCylinderBalanceSummaries];

            _LoadData();
        }

        public override void LoadRefreshedData(CylinderBalanceSummaryRefreshedMessage message)
        {
            // After an authorization failure the handler navigates away, so the method returns
            // before touching the list or the refresh state.
            if (message.IsAuthorizationFailure)
            {
                HandleAuthorizationFailure(NavigateForward);
                return;
            }

            // The manager has stored the summaries and cylinders, so the list reloads from there.
            if (message.IsSuccess)
            {
                _LoadData();
            }
            else
            {
                // On failure the current list stays as it was and only the error message is shown.
                DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = message.Message, Title = "Cylinder Balance Refresh Failure" });
            }

            // Runs for both success and failure so the refresh text and refreshing state reflect
            // the finished download.
            RaiseRefreshProperties();
        }

        public override async Task RefreshData()
        {
            // The flag guards against a second request while one is running. It is set before the
            // call, so a second pull during the await finds it true and returns.
            if (!CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeCylinderBalanceSummaries])
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeCylinderBalanceSummaries] = true;
                // The summaries are not returned here; they arrive through the refreshed message
                // handled in LoadRefreshedData.
                await AccountsManager.RetrieveCylinderSummaries(CurrentCustomer.Instance.CustomerId).ConfigureAwait(false);
            }
        }

        private void _LoadData()
        {
            var customerCode = CurrentCustomer.Instance.CustomerCode;
            // Summaries are keyed by customer code, and so are the cylinders read for the tag ID
            // tab.
            var summaries = CylinderBalanceSummaryDataAccess.SelectByIndex(customerCode);

            switch (PageMode)
            {
                case CylinderSummaryPageMode.RentalGroup:
                    ListItems = summaries.Select(summary => (ICylinderSummaryViewModel)new CylinderSummaryViewModel(summary)).ToList();
                    break;
                case CylinderSummaryPageMode.CylinderItem:
                    // Summaries without a current cylinder list are skipped, since SelectMany
                    // would throw on a null list. Two summaries with two and three cylinders give
                    // five rows.
                    ListItems = summaries.Where(summary => summary.CurrentCylinders != null).SelectMany(summary => summary.CurrentCylinders)
                        .Select(cylinder => (ICylinderSummaryViewModel)new CylinderCurrentSummaryViewModel(cylinder)).ToList();
                    break;
                default:
                    // Any mode other than the two above lists the customer's cylinders by tag ID.
                    ListItems = CylinderDataAccess.SelectByIndex(customerCode)
                        .Select(cylinder => (ICylinderSummaryViewModel)new CylinderSummaryTagIdViewModel(cylinder)).ToList();
                    break;
            }

            // Each row's cell binds its own tap command.
            ListItems.ForEach(item => item.ListItemTappedCommand = ListItemTappedCommand);

            // Runs after the rows and their tap commands are set, so it works on the complete
            // list.
            FinalizeListItems();
        }

        #endregion

        #region Overrides

        protected override List<ICylinderSummaryViewModel> GetFilteredListItems()
        {
            // A row matches when the filter text appears, ignoring case, in its rental group, its
            // description or its tag ID, or when the standard supplier, part and description
            // clause matches.
            return ListItems.Where(item => item.RentalGroup.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                           || item.RentalGroupDescription.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                           || item.TagId.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                           || CoreListViewFilterer.StandardItemFilterClause(item.Supplier, item.Part, item.ItemDescription, FilterText)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            // Taps are ignored while refreshing or while the action is locked; either way the
            // selection is cleared below.
            if (!IsRefreshing && ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                if (SelectedViewModel is CylinderSummaryViewModel rentalGroup)
                {
                    // A rental group row opens its cylinder group page with the underlying balance
                    // summary.
                    NavigateForward(DestinationMappings.CylinderGroupPage, rentalGroup.CylinderBalanceSummary);
                }
                else if (SelectedViewModel is CylinderCurrentSummaryViewModel item)
                {
                    // An item row opens the cylinder detail page with its current cylinder record.
                    NavigateForward(DestinationMappings.CylinderDetailPage, item.CylinderCurrent);
                }
                else
                {
                    // Tag ID rows open nothing, so the lock taken above is released at once;
                    // otherwise later taps would stay blocked.
                    ActionLockCoordinator.UnlockAction(BuildActionUri(nameof(ItemSelectedAction)));
                }
            }

            // Clearing the selection even when nothing opened lets the same row be tapped again.
            SelectedViewModel.IsSelected = false;
            SelectedViewModel = null;
        }

        #endregion
    }
}
