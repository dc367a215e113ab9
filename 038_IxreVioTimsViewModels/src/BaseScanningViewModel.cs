/*
 * Shared base for scanning pages that adds a search-mode picker, an All/Error scan filter and a
 * show/hide scanner toggle on top of the core scanning view model. Each command is created on
 * first access and checks ActionLockCoordinator under a key built from its name, so a second tap
 * is ignored while one is in progress. The dialog commands keep their lock until the user selects
 * or cancels, then apply the choice on the main thread. Choices reach subclasses through the
 * virtual BuildFilteredList and ChangeCylinderSearchMode hooks, which do nothing here.
 */
using System;
using System.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using GalaSoft.MvvmLight.Command;
using System.Linq.Expressions;
using GalaSoft.MvvmLight;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public abstract class BaseScanningViewModel : MobileCore.ViewModels.BaseScanningViewModel<ViewModelHelper>, IScanFilterPageViewModel, IPageViewModel
    {
        #region Fields

        private TimsRelayCommand mChangeSearchMode;
        private TimsRelayCommand mExpandCollapseCommand;
        private TimsRelayCommand mPresentFilterTypesCommand;
        
        private bool mShowAllScans;
        private bool mShowErrorScans;
        private int mToggleGridSelectedIndex;
        private bool mIsScannerCollapsed;
        
        /// <summary>
        /// Holds the filters currently applied. It starts as an empty array so the label properties
        /// can call Any and Length without a null check.
        /// </summary>
        protected ListPageFilterType[] mFilterTypesApplied = new ListPageFilterType[0];

        #endregion

        #region Properties

        public TimsRelayCommand ChangeSearchMode =>
            mChangeSearchMode ?? (mChangeSearchMode = new TimsRelayCommand(() =>
            {
                // The lock stays held while the action sheet is open and is released only in the
                // selected or cancelled callback, so the sheet cannot be opened twice.
                if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mChangeSearchMode.Name), true))
                {
                    return;
                }

                // The prompt order fixes the index reported back: 0 is TagId and 1 is
                // MfgSerialNumber, matching the mapping in ToggleGridSelectedIndex.
                DialogManager.Show(new DialogActionSheet
                {
                    Title = "Search Mode",
                    Prompts = new System.Collections.Generic.List<string>
                    {
                        CylinderSearchModeType.TagId.ToDescription(),
                        CylinderSearchModeType.MfgSerialNumber.ToDescription()
                    },
                    SelectedAction = selectedAction =>
                    {
                        ThreadCoordinator.BeginInvokeOnMainThread(() =>
                        {
                            // We have to manually set this because the bind content presenter
                            //  where we select the grid to use with how we search for cylinders
                            //  does not rebind its value to the picker on load of one of these
                            //  tabbed views.
                            ToggleGridSelectedIndex = selectedAction;
                            
                            ActionLockCoordinator.UnlockAction(BuildActionUri(mChangeSearchMode.Name));
                        });
                    },
                    CancelledAction = () =>
                    {
                        ActionLockCoordinator.UnlockAction(BuildActionUri(mChangeSearchMode.Name));
                    }
                });
            }));

        /// <summary>
        /// Must be assigned before ExpandCollapseCommand runs, since the command invokes it without
        /// a null check.
        /// </summary>
        public Action ExpandCollapse { get; set; }

        public TimsRelayCommand ExpandCollapseCommand =>
            mExpandCollapseCommand ?? (mExpandCollapseCommand = new TimsRelayCommand(() =>
            {
                if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mExpandCollapseCommand.Name), true))
                    return;
                
                // The collapsed flag flips before ShowHide is raised so the label reads the new
                // state. For example, the first tap turns HIDE SCANNER into SHOW SCANNER.
                mIsScannerCollapsed = !mIsScannerCollapsed;

                RaisePropertyChanged(() => ShowHide);

                ExpandCollapse();
                
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mExpandCollapseCommand.Name));
            }));

        public string FilterType => mShowAllScans ? "All Scans" : "Error Scans";

        /// <summary>
        /// Shows the single filter's description when exactly one filter is applied, and the word
        /// Filters when none or several are. The empty setter discards bound writes.
        /// </summary>
        public virtual string FilterTypesApplied
        {
            get =>
                mFilterTypesApplied.Any() && mFilterTypesApplied.Length <= 1
                    ? mFilterTypesApplied[0].ToDescription()
                    : "Filters";
            set { }
        }

        /// <summary>
        /// Non-empty only when more than one filter is applied: two filters give "2", while zero or
        /// one give an empty string.
        /// </summary>
        public string FilterTypesAppliedCount
        {
            get =>
                mFilterTypesApplied.Any() && mFilterTypesApplied.Length > 1
                    ? mFilterTypesApplied.Length.ToString()
                    : string.Empty;
            set { }
        }
        
        public TimsRelayCommand PresentFilterTypesCommand =>
            mPresentFilterTypesCommand ?? (mPresentFilterTypesCommand = new TimsRelayCommand(() =>
            {
                if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mPresentFilterTypesCommand.Name), true))
                    return;
                
                DialogManager.Show(new DialogActionSheet
                {
                    Title = "Filter",
                    Prompts = new System.Collections.Generic.List<string>
                    {
                        "All Scans",
                        "Error Scans"
                    },
                    SelectedAction = selectedAction =>
                    {
                        ThreadCoordinator.BeginInvokeOnMainThread(() =>
                        {
                            // Index 0 means All Scans and any other index means Error Scans, so
                            // after a selection the applied array always holds exactly one entry.
                            mFilterTypesApplied = selectedAction == 0 ? new[] { ListPageFilterType.AllScans } : new[] { ListPageFilterType.ErrorScans };
                                
                            var selectedAllScans = selectedAction == 0;
                            ShowAllScans = selectedAllScans;
                            ShowErrorScans = !selectedAllScans;
                            // Called after both flags are set so an override rebuilding the list
                            // sees the new filter. The label notifications follow afterwards for
                            // the same reason.
                            BuildFilteredList();
                                
                            RaisePropertyChanged(() => FilterTypesApplied);
                            RaisePropertyChanged(() => FilterTypesAppliedCount);
                                
                            ActionLockCoordinator.UnlockAction(BuildActionUri(mPresentFilterTypesCommand.Name));
                        });
                    },
                    CancelledAction = () =>
                    {
                        ActionLockCoordinator.UnlockAction(BuildActionUri(mPresentFilterTypesCommand.Name));
                    }
                });
            }));

        public bool ShowAllScans
        {
            get => mShowAllScans;
            set
            {
                // FilterType is derived from mShowAllScans, so it is raised alongside the
                // property's own notification.
                Set(ref mShowAllScans, value);

                RaisePropertyChanged(() => FilterType);
            }
        }

        public bool ShowErrorScans
        {
            get => mShowErrorScans;
            set => Set(ref mShowErrorScans, value);
        }

        public string ShowHide => mIsScannerCollapsed ? "SHOW SCANNER" : "HIDE SCANNER";

        public int ToggleGridSelectedIndex
        {
            get => mToggleGridSelectedIndex;
            set
            {
                // ChangeCylinderSearchMode runs on every assignment, not only when the index
                // changes, so picking the current mode again still reapplies it.
                Set(ref mToggleGridSelectedIndex, value);

                ChangeCylinderSearchMode(
                    ToggleGridSelectedIndex == 0
                        ? CylinderSearchModeType.TagId
                        : CylinderSearchModeType.MfgSerialNumber);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Hook called after the scan filter changes; the base does nothing.
        /// </summary>
        public virtual void BuildFilteredList()
        {
        }

        public virtual void ChangeCylinderSearchMode(CylinderSearchModeType newSearchMode)
        {
        }

        protected void TrySetGeoCoordinates()
        {
        }

        #endregion
    }
}
