/*
 * Shows the physical inventory count files for one configured location as a refreshable,
 * filterable and sortable list. Initialize sets up the sort and filter, then either loads the
 * records already stored locally or starts a server refresh. Refresh results come back through
 * LoadRefreshedData, which separates out the header record and wraps each remaining record in a
 * PhysicalInventoryViewModel. If no count file location is configured, the default action stays
 * locked and the user is sent to the location list page. The Location chosen there returns through
 * Refresh, which sets the location filter and refetches when the code has changed.
 */
#region using statements

using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Core;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using System.Threading.Tasks;
using IxreVio.MobileCore.ViewModels;

#endregion

namespace IxreVio.Tims.ViewModels
{
    public class PhysicalInventoryCountFilesPageViewModel : BaseRefreshListPageHelperViewModel<PhysicalInventoryViewModel, PhysicalInventoryHardgoodListRefreshMessage, ViewModelHelper>
    {
        #region public properties

        public FilterDrawerViewModel FilterDrawerViewModel { get; set; }

        public override string FilterTypesApplied
        {
            get
            {
                // With exactly one filter type applied, the header shows that type's description,
                // or for a location filter the prefix plus the code, such as "Location: 12". This
                // relies on mFilterLocation being set whenever Location is applied, which
                // _InitializeFilter and Refresh both do. Other counts fall back to the base text.
                if (mFilterTypesApplied.Any() && mFilterTypesApplied.Length == 1)
                {
                    if (!mFilterTypesApplied.Contains(ListPageFilterType.Location))
                    {
                        return mFilterTypesApplied[0].ToDescription();
                    }
                    else
                    {
                        return $"{LOCATION_FILTER} {mFilterLocation.LocationCode.NullTrim()}";
                    }
                }
                else
                {
                    return base.FilterTypesApplied;
                }
            }
            set
            {
                Set(ref mFilterTypesAppliedString, value);
            }
        }

        /// <summary>
        /// Set true when RefreshData starts and false when a refresh message arrives. Initialize
        /// exposes it to the base class through CheckRefreshingProperty.
        /// </summary>
        public bool IsDataRefreshing { get; set; }

        public override TimsRelayCommand PresentFilterTypesCommand
        {
            get
            {
                // Created once on first access. The action lock guard stops repeated taps, and the
                // current filter location is passed to the location list page.
                return mPresentFilterTypesCommand ?? (mPresentFilterTypesCommand = new TimsRelayCommand(() =>
                {
                    if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mPresentFilterTypesCommand.Name))) return;

                    NavigateForward(DestinationMappings.PhysicalInventoryLocationListPage, mFilterLocation);
                }));
            }
        }

        public override string RefreshText
        {
            get
            {
                // Stays null until a load finds a header record, so the refresh text is empty
                // before any data has arrived.
                if (mHeaderRecord == null)
                {
                    return string.Empty;
                }

                return DataFormatter.FormatRefreshText(IsRefreshing, mHeaderRecord.LastRefreshDate);
            }
        }

        public override string SearchBarPlaceholderText => "Filter count files";

        public SortDrawerViewModel SortDrawerViewModel { get; set; }

        #endregion

        #region public methods

        public void Initialize()
        {
            PageTitle = "Count Files";
            ExecuteTapToRefresh = true;
            ShowMenuIcon = true;

            // The base class reads this delegate to decide whether a refresh is still in progress.
            CheckRefreshingProperty = () => IsDataRefreshing;

            // The sort type is set before any load, so the first FinalizeListItems call already
            // has it.
            _InitializeSort();
            _InitializeFilter();

            // With nothing stored locally, a refresh starts only when a location is configured.
            // Without one, the list stays empty until OnUserInterfaceReadyForInteraction sends the
            // user to choose a location.
            if (!PhysicalInventoryHardgoodDataAccess.SelectAll().HasData())
            {
                if (!string.IsNullOrEmpty(StaticConfiguration.UserConfiguration.PhysicalInventoryCountFileLocation))
                {
                    RefreshCommand.Execute(null);
                }
            }
            else
            {
                // No Value is set on this message, so _LoadRefreshedData reads the stored records
                // from local data access.
                _LoadRefreshedData(new PhysicalInventoryHardgoodListRefreshMessage());
            }
        }

        public override void LoadRefreshedData(PhysicalInventoryHardgoodListRefreshMessage message)
        {
            IsDataRefreshing = false;

            // Returns before RaiseRefreshProperties, because authorization handling takes over
            // navigation.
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
                // On failure the current list items are kept. Only the header record is updated
                // from the message's records, and the failure text is shown in a dialog.
                mHeaderRecord = message.Value.FirstOrDefault(
                    record => record.IsHeaderRecord);

                DialogManager.Show(new DialogMessage()
                {
                    ButtonAcceptText = "OK",
                    Message = message.Message,
                    Title = "Refresh Failure"
                });
            }

            RaiseRefreshProperties();
        }

        public override void OnPageAppearing()
        {
            base.OnPageAppearing();

            // Locking the default action when no location is set stops other actions from running
            // before the redirect in OnUserInterfaceReadyForInteraction.
            if (string.IsNullOrEmpty(StaticConfiguration.UserConfiguration.PhysicalInventoryCountFileLocation))
            {
                ActionLockCoordinator.LockAction(BuildActionUri("DefaultTimsRelayCommandName"));
            }
        }

        public override void OnUserInterfaceReadyForInteraction()
        {
            if (string.IsNullOrEmpty(StaticConfiguration.UserConfiguration.PhysicalInventoryCountFileLocation))
            {
                NavigateForward(DestinationMappings.PhysicalInventoryLocationListPage, new Location());

                return;
            }

            // Reached only when a location exists. The delayed unlock releases the lock taken when
            // the page appeared.
            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri("DefaultTimsRelayCommandName"));
        }

        public override void Refresh(object data)
        {
            // A Location arrives here from the location list page. For example, with a current
            // filter of "A", picking "A" reloads the stored records, while picking "B" clears the
            // list and refreshes from the server.
            if (data is Location location)
            {
                var refetchData = (mFilterLocation == null ||
                                   !mFilterLocation.LocationCode.Matches(location.LocationCode));
                mFilterLocation = location;

                if (refetchData)
                {
                    mFilterTypesApplied = new[] { ListPageFilterType.Location };

                    RaisePropertyChanged(() => FilterTypesAppliedCount);
                    RaisePropertyChanged(() => FilterTypesApplied);

                    ListItems = new List<PhysicalInventoryViewModel>();
                    FinalizeListItems();
                    // Releases the lock that OnPageAppearing takes when no location was
                    // configured, so the refresh can run.
                    ActionLockCoordinator.UnlockAction(BuildActionUri("DefaultTimsRelayCommandName"));
                    RefreshCommand.Execute(null);
                }
                else
                {
                    var files = PhysicalInventoryHardgoodDataAccess.SelectAll();

                    if (files.HasData())
                    {
                        // Cleared before LoadRefreshedData, so the stored records are shown as a
                        // successful load without any server call.
                        IsDataRefreshing = false;
                        LoadRefreshedData(
                            new PhysicalInventoryHardgoodListRefreshMessage
                            {
                                IsSuccess = true,
                                Value = files
                            });
                    }
                }
            }

            base.Refresh(data);
        }

        public async override Task RefreshData()
        {
            // The retrieval request is started first. The refreshing flag is set and the list
            // cleared while it runs, and the results are not read from this task.
            InventoryManager.CountIdsDownloading.Clear();
            var hardgoodTask = InventoryManager
                .RetrievePhysicalInventoryHardgoodList(
                    new PhysicalInventoryHardgood
                    {
                        ExcludePostedCounts = true,
                        Locations = new[]
                        {
                            StaticConfiguration.UserConfiguration.PhysicalInventoryCountFileLocation
                        }
                    })
                .ConfigureAwait(false);

            // Because of ConfigureAwait(false), the code after the await may run off the calling
            // thread.
            IsDataRefreshing = true;
            ListItems.Clear();
            FinalizeListItems();

            await hardgoodTask;
        }

        #endregion

        #region protected properties

        /// <summary>
        /// Each dependency is resolved lazily through LazyDependency on first access.
        /// </summary>
        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        protected IPhysicalInventoryHardgoodDataAccess PhysicalInventoryHardgoodDataAccess => mPhysicalInventoryHardgoodDataAccess.Value;

        protected IPhysicalInventoryHardgoodDetailDataAccess PhysicalInventoryHardgoodDetailDataAccess
            => mPhysicalInventoryHardgoodDetailDataAccess.Value;

        #endregion

        #region protected methods

        protected override List<PhysicalInventoryViewModel> GetFilteredListItems()
        {
            // The FilterText is trimmed before matching. Each PhysicalInventoryViewModel.Filter
            // decides whether its item matches.
            return ListItems.Where(
                physicalInventory =>
                    physicalInventory.Filter(FilterText.NullTrim()))
                .ToList();
        }

        protected async override void ItemSelectedAction()
        {
            // The action lock guard stops a double tap from opening the detail page twice.
            if (!ActionLockCoordinator.CanActionExecute(BuildActionUri("ItemSelectedAction"))) return;

            NavigateForward(DestinationMappings.PhysicalInventoryCountFileDetailPage,
                SelectedViewModel.PhysicalInventoryHardgood);
        }

        protected override void SortFinalizedListItems()
        {
            // Any sort type without a case here leaves FinalizedListItems in its existing order.
            switch (mSortTypeApplied)
            {
                case ListPageSortType.CountSheetName:
                {
                    base.SortFinalizedListItems();
                    return;
                }

                case ListPageSortType.DateAscending:
                {
                    FinalizedListItems.Sort(
                        (thisObj, objToCompareTo) =>
                        {
                            // Equal creation times are ordered by Name in the current culture.
                            // Files named "B" and "A" created at the same moment therefore list
                            // "A" first in both date orders.
                            var result = thisObj.CreationDateTime.CompareTo(objToCompareTo.CreationDateTime);

                            return (result == 0)
                                ? string.Compare(thisObj.Name, objToCompareTo.Name, StringComparison.CurrentCulture)
                                : result;
                        });
                    break;
                }

                case ListPageSortType.DateDescending:
                {
                    FinalizedListItems.Sort(
                        (thisObj, objToCompareTo) =>
                        {
                            // Swapping the operands reverses the date order, while the name
                            // tie-break stays ascending.
                            var result = objToCompareTo.CreationDateTime.CompareTo(thisObj.CreationDateTime);

                            return (result == 0)
                                ? string.Compare(thisObj.Name, objToCompareTo.Name, StringComparison.CurrentCulture)
                                : result;
                        });
                    break;
                }
            }
        }

        #endregion

        #region private methods

        private void _InitializeFilter()
        {
            // Without a configured location, no filter is applied and mFilterLocation stays null.
            // Refresh then treats the first chosen Location as a change and refetches.
            if (string.IsNullOrEmpty(StaticConfiguration.UserConfiguration.PhysicalInventoryCountFileLocation)) return;

            mFilterLocation = new Location
            {
                LocationCode = StaticConfiguration.UserConfiguration.PhysicalInventoryCountFileLocation
            };

            // Applying the location filter here makes the header show the configured location on
            // first display.
            mFilterTypesApplied = new[] { ListPageFilterType.Location };
        }

        private void _InitializeSort()
        {
            mSortTypeApplied = ListPageSortType.CountSheetName;

            // Count sheet name is the default and first option, followed by the two creation date
            // directions with their descriptions.
            SortDrawerViewModel.AddSortTypes(new[] { ListPageSortType.CountSheetName });

            SortDrawerViewModel.AddSortTypes(new[]
            {
                new ListPageSortTypeModel
                {
                    ListPageSortType = ListPageSortType.DateAscending,
                    Description = " - oldest to newest"
                },
                new ListPageSortTypeModel
                {
                    ListPageSortType = ListPageSortType.DateDescending,
                    Description = " - newest to oldest"
                }
            });

            // Choosing a sort closes the drawer, stores the type, raises the change and
            // re-finalizes the list, which reorders it through SortFinalizedListItems.
            SortDrawerViewModel.ApplySort =
                newType =>
                {
                    ShowHideDrawer(SortDrawerIndex);
                    mSortTypeApplied = newType;
                    RaisePropertyChanged(() => SortTypeApplied);
                    FinalizeListItems();
                };
        }

        private void _LoadRefreshedData(PhysicalInventoryHardgoodListRefreshMessage refreshMessage)
        {
            ListItems.Clear();

            // Uses the message's records when present, otherwise the records stored locally.
            var records = refreshMessage.Value ?? PhysicalInventoryHardgoodDataAccess.SelectAll();

            mHeaderRecord = records.FirstOrDefault(
                record => record.IsHeaderRecord);

            // The header record is kept only for its LastRefreshDate and is removed so that it
            // never appears as a count file item.
            if (mHeaderRecord != null)
            {
                records.Remove(mHeaderRecord);
            }

            ListItems.AddRange(records.Select(physicalInventory => new PhysicalInventoryViewModel(physicalInventory))
                .ToList());
            FinalizeListItems();
        }

        #endregion

        #region private fields

        private TimsRelayCommand mPresentFilterTypesCommand;
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();

        private readonly LazyDependency<IPhysicalInventoryHardgoodDataAccess> mPhysicalInventoryHardgoodDataAccess =
            new LazyDependency<IPhysicalInventoryHardgoodDataAccess>();

        private readonly LazyDependency<IPhysicalInventoryHardgoodDetailDataAccess>
            mPhysicalInventoryHardgoodDetailDataAccess =
                new LazyDependency<IPhysicalInventoryHardgoodDetailDataAccess>();

        /// <summary>
        /// The location currently used as the filter. Refresh compares incoming locations against
        /// its LocationCode.
        /// </summary>
        private Location mFilterLocation;
        /// <summary>
        /// The header record found in the most recent load, which holds the last refresh date for
        /// RefreshText.
        /// </summary>
        private PhysicalInventoryHardgood mHeaderRecord;

        /// <summary>
        /// Prefix shown before the location code in FilterTypesApplied.
        /// </summary>
        private const string LOCATION_FILTER = "Location:";
        private string mFilterTypesAppliedString;

        #endregion
    }
}
