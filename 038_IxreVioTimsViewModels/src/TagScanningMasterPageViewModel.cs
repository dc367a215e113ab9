using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.ViewModels;
using GalaSoft.MvvmLight;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Master menu for tag scanning that switches the current scan page between all scans and
    /// failed scans.
    /// </summary>
    public class TagScanningMasterPageViewModel : BaseMasterPageViewModel
    {
        #region Fields

        private TimsRelayCommand mFilterAllItemsCommand;
        private TimsRelayCommand mFilterShortLoadedItemsCommand;

        private IScanFilterPageViewModel mScanFilterPageViewModel;

        #endregion

        #region Commands

        public new TimsRelayCommand FilterAllItemsCommand => mFilterAllItemsCommand ?? (mFilterAllItemsCommand = new TimsRelayCommand(() => 
        {
            if (ActionLockCoordinator.CanActionExecute(this.BuildActionUri(mFilterAllItemsCommand.Name)))
            {
                FilterItems(true);

                // Unlocked immediately rather than with a delay, so these filter taps are not
                // throttled.
                ActionLockCoordinator.UnlockAction(this.BuildActionUri(mFilterAllItemsCommand.Name));
            }
        }));

        public new TimsRelayCommand FilterShortLoadedItemsCommand => mFilterShortLoadedItemsCommand ?? (mFilterShortLoadedItemsCommand = new TimsRelayCommand(() =>
        {
            if (ActionLockCoordinator.CanActionExecute(this.BuildActionUri(mFilterShortLoadedItemsCommand.Name)))
            {
                FilterItems(false);

                ActionLockCoordinator.UnlockAction(this.BuildActionUri(mFilterShortLoadedItemsCommand.Name));
            }
        }));

        #endregion

        #region Properties

        /// <summary>
        /// Page view model
        /// </summary>
        public IScanFilterPageViewModel ScanFilterPageViewModel
        {
            get => mScanFilterPageViewModel;
            set
            {
                // The toolbar flags depend on the page view model, so both are re-raised whenever
                // it is replaced.
                mScanFilterPageViewModel = value;

                //Sets the visible flags for the detail item toolbar buttons
                RaisePropertyChanged(() => ShowAllScans);
                RaisePropertyChanged(() => ShowErrorScans);
            }
        }

        /// <summary>
        /// If we should show all scanned items
        /// </summary>
        public bool ShowAllScans => ScanFilterPageViewModel != null && ScanFilterPageViewModel.ShowAllScans;

        /// <summary>
        /// If we should show error scanned items
        /// </summary>
        public bool ShowErrorScans => ScanFilterPageViewModel != null && !ScanFilterPageViewModel.ShowAllScans;

        #endregion

        #region Public methods

        /// <summary>
        /// Hides the base RaisePropertyChanged overloads with no parameters, and re-raises both
        /// toolbar flags after a filter change.
        /// </summary>
        public void RaisePropertyChanged()
        {
            base.RaisePropertyChanged(nameof(RaisePropertyChanged));
            
            //Sets the visible flags for the detail item toolbar buttons
            RaisePropertyChanged(() => ShowAllScans);
            RaisePropertyChanged(() => ShowErrorScans);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Assumes ScanFilterPageViewModel has been set; it is dereferenced without a null check.
        /// </summary>
        private void FilterItems(bool showAllScans)
        {
            //Hide the master detail menu
            Messenger.Send(new ShowMenuMessage());
            
            //Set the internal show all flag
            mScanFilterPageViewModel.ShowAllScans = showAllScans;
            //Set the internal show error flag to the opposite
            mScanFilterPageViewModel.ShowErrorScans = !showAllScans;

            //Rebuild the filtered list
            mScanFilterPageViewModel.BuildFilteredList();

            // Must run after the flags change so the toolbar reflects the new filter.
            RaisePropertyChanged();
        }

        #endregion
    }
}
