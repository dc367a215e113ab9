/*
 * Shows the current cylinders of one rental group and keeps them in step with cylinder balance
 * summary refreshes. Initialize stores the chosen summary, enables tap-to-refresh, builds the
 * header and fills the list from the stored data. RefreshData sets the shared refresh flag in
 * CurrentCustomer and asks AccountsManager to retrieve summaries. LoadRefreshedData handles the
 * resulting message: it reports an authorization failure, reloads on success, or shows a dialog on
 * failure. Tapping a cylinder opens the cylinder detail page for it.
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
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.ViewModels
{
    public class CylinderGroupPageViewModel : BaseRefreshListPageViewModel<ICylinderCurrentViewModel, CylinderBalanceSummaryRefreshedMessage>
    {
        #region Fields

	    /// <summary>
	    /// Set by Initialize. While it is null, _LoadRefreshedData leaves the list untouched.
	    /// </summary>
	    private CylinderBalanceSummary mCylinderBalanceSummary;

        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<ICylinderBalanceSummaryDataAccess> mCylinderBalanceSummaryDataAccess = new LazyDependency<ICylinderBalanceSummaryDataAccess>();

        #endregion

        #region Properties

        protected IAccountsManager AccountsManager { get { return mAccountsManager.Value; } }
        protected ICylinderBalanceSummaryDataAccess CylinderBalanceSummaryDataAccess { get { return mCylinderBalanceSummaryDataAccess.Value; } }

        public ICylinderSummaryViewModel CylinderSummaryViewModel { get; set; }
        public bool IsAcmCustomer
        {
            get
            {
                return CurrentCustomer.Instance.CylinderTrackingMethod == CylinderTrackingMethod.AdvancedCylinderTracking;
            }
        }
        /// <summary>
        /// The text combines the current refresh state with the last refresh date stored for
        /// cylinder balance summaries.
        /// </summary>
        public override string RefreshText { get { return DataFormatter.FormatRefreshText(IsRefreshing, CurrentCustomer.Instance.LastRefreshDates[RefreshType.RefreshTypeCylinderBalanceSummaries]); } }
        public override string SearchBarPlaceholderText { get { return "Filter items"; } }

        #endregion

        #region Functions

        public void Initialize(CylinderBalanceSummary cylinderBalanceSummary)
        {
            PageTitle = "Cylinder Group";

            ExecuteTapToRefresh = true;
            // The refreshing state is read from the same CurrentCustomer flag that RefreshData
            // sets, so it reflects refreshes started anywhere that use that flag.
            CheckRefreshingProperty = () => CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeCylinderBalanceSummaries];

            mCylinderBalanceSummary = cylinderBalanceSummary;

            CylinderSummaryViewModel = new CylinderSummaryViewModel(mCylinderBalanceSummary);
            // A new message is passed so the initial load reuses the refresh path. When the
            // message carries no Value, the list comes from the stored summaries.
            _LoadRefreshedData(new CylinderBalanceSummaryRefreshedMessage());
        }

        public override void LoadRefreshedData(CylinderBalanceSummaryRefreshedMessage message)
        {
            // Authorization failures are checked first and return early, so RaiseRefreshProperties
            // is skipped on that path.
            if (message.IsAuthorizationFailure)
            {
                HandleAuthorizationFailure(NavigateForward);
                return;
            }

            if (message.IsSuccess)
            {
                _LoadRefreshedData(message);
            }
            else
            {
                DialogManager.Show(new DialogMessage
                {
                    ButtonAcceptText = "OK",
                    Message = message.Message,
                    Title = "Cylinder Balance Refresh Failure"
                });
            }

            // This runs after both a successful reload and a failure dialog, so bound refresh text
            // and state update either way.
            RaiseRefreshProperties();
        }

        public override async Task RefreshData()
        {
            // The flag is set before the await, so a second call made while a retrieval is pending
            // does nothing. ConfigureAwait(false) means the rest of the method need not resume on
            // the calling context.
            if (!CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeCylinderBalanceSummaries])
            {
                CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeCylinderBalanceSummaries] = true;
                await AccountsManager.RetrieveCylinderSummaries(CurrentCustomer.Instance.CustomerId).ConfigureAwait(false);
            }
        }

        private void _LoadRefreshedData(CylinderBalanceSummaryRefreshedMessage refreshedMessage)
        {
            if (mCylinderBalanceSummary != null)
            {
                // Only summaries whose RentalGroup equals the stored one, ignoring case, are kept.
                // If several match, all of their cylinders are listed in order.
                var cylinderBalanceSummaries = refreshedMessage.Value != null
                    ? refreshedMessage.Value.Where(summary => string.Equals(summary.RentalGroup, mCylinderBalanceSummary.RentalGroup, StringComparison.CurrentCultureIgnoreCase)).ToList()
                    : CylinderBalanceSummaryDataAccess.SelectByIndex(CurrentCustomer.Instance.CustomerCode)
                                                      .Where(summary => string.Equals(summary.RentalGroup, mCylinderBalanceSummary.RentalGroup, StringComparison.CurrentCultureIgnoreCase)).ToList();

                ListItems.Clear();
                foreach (var summary in cylinderBalanceSummaries)
                {
                    foreach (var cylinder in summary.CurrentCylinders)
                    {
                        // Each item shares the page's ListItemTappedCommand, so taps on any row go
                        // through the same command.
                        ListItems.Add(new CylinderCurrentViewModel(cylinder) { ListItemTappedCommand = ListItemTappedCommand });
                    }
                }

                FinalizeListItems();
            }
        }

        #endregion

        #region Command Delegates

        protected override List<ICylinderCurrentViewModel> GetFilteredListItems()
        {
            // A cylinder matches when its Supplier, Part or ItemDescription contains the filter
            // text, ignoring case in the current culture.
            return ListItems.Where(cylinder => cylinder.Supplier.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                               || cylinder.Part.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
                                               || cylinder.ItemDescription.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            // Taps are ignored while refreshing or when ActionLockCoordinator refuses this page's
            // action URI. After navigation the selection is cleared, so the item does not stay
            // selected.
            if (!IsRefreshing && ActionLockCoordinator.CanActionExecute(BuildActionUri(), true))
            {
                NavigateForward(DestinationMappings.CylinderDetailPage, SelectedViewModel.CylinderCurrent);
                SelectedViewModel.IsSelected = false;
                SelectedViewModel = null;
            }
        }

        #endregion
    }
}
