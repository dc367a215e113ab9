using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces;
using IxreVio.MobileCore.Interfaces.RefreshData;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.MobileCore.Models.RefreshData;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.MobileCore.ViewModels
{
    /// <summary>
    /// Base class for a reocrd list page that supports pagination control.
    /// </summary>
    /// <typeparam name="TListObject">List item type.</typeparam>
    /// <typeparam name="TRefreshMessage">Message type.</typeparam>
    /// <typeparam name="TRefreshMessageValue">Message value type.</typeparam>
    public abstract class BasePaginatedListPageViewModel<TListObject, TRefreshMessage, TRefreshMessageValue>
        : BaseRefreshListPageViewModel<TListObject, TRefreshMessage>
        where TListObject : class, ISelectableViewModel, IComparable
        where TRefreshMessage : class, IPaginatedRefreshMessage<TRefreshMessage, TRefreshMessageValue>
        where TRefreshMessageValue : class
    {
        #region Fields (Non-Constants)

        /// <summary>
        /// Can load next ppage.
        /// </summary>
        private bool mCanLoadNextPage;

        /// <summary>
        /// Can load any page.
        /// </summary>
        private bool mCanLoadPage;

        /// <summary>
        /// Can load previous page.
        /// </summary>
        private bool mCanLoadPreviousPage;

        /// <summary>
        /// Is pagination support required.
        /// </summary>
        private bool mIsPaginationSupportRequired;

        /// <summary>
        /// Text for loaded page number.
        /// </summary>
        private string mLoadedPageNumber;

        /// <summary>
        /// RelayCommand for loaded the next page.
        /// </summary>
        private TimsRelayCommand mNextPageCommand;

        /// <summary>
        /// Text for page count.
        /// </summary>
        private string mPageCountText;

        /// <summary>
        /// All page numbers.
        /// </summary>
        private List<string> mPageNumbers;

        /// <summary>
        /// RelayCommand for loaded the previous page.
        /// </summary>
        private TimsRelayCommand mPreviousPageCommand;

        /// <summary>
        /// Text for selected page number.
        /// </summary>
        private string mSelectedPageNumber;

        /// <summary>
        /// True if this page is currently refreshing.
        /// </summary>
        private bool mIsRefreshingFromTims;

        /// <summary>
        /// Last refresh date time.
        /// </summary>
        private DateTime? mLastRefreshDateTime;

        #endregion

        #region Fields

        /// <summary>
        /// Current page number.
        /// </summary>
        protected int CurrentPage;

        /// <summary>
        /// Count of pages.
        /// </summary>
        protected int? CountOfPages;

        /// <summary>
        /// Number of pages to temporarily cache.
        /// </summary>
        protected int CountOfPagesToCache = 3;

        /// <summary>
        /// Page cache.
        /// </summary>
        protected SortedDictionary<int, List<TListObject>> PageCache = new SortedDictionary<int, List<TListObject>>();

        #endregion

        #region Fields (Readonly)

        /// <summary>
        /// Application data access.
        /// </summary>
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess
            = new LazyDependency<IApplicationDataAccess>();

        /// <summary>
        /// Paginated Refresh Data ServiceProxy.
        /// </summary>
        private readonly LazyDependency<IPaginatedRefreshDataServiceProxy> mPaginatedRefreshDataServiceProxy
            = new LazyDependency<IPaginatedRefreshDataServiceProxy>();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        protected BasePaginatedListPageViewModel()
        {
            // Pages report refreshing through mIsRefreshingFromTims instead of this callback.
            // Returning false keeps base.IsRefreshing tied to pull-to-refresh alone, and lets
            // _TryEnableNavigationControls enable the controls.
            CheckRefreshingProperty = () => false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Can load next page.
        /// </summary>
        public bool CanLoadNextPage
        {
            get => mCanLoadNextPage;
            set => Set(() => CanLoadNextPage, ref mCanLoadNextPage, value);
        }

        /// <summary>
        /// Can load any page.
        /// </summary>
        public bool CanLoadPage
        {
            get => mCanLoadPage;
            set => Set(() => CanLoadPage, ref mCanLoadPage, value);
        }

        /// <summary>
        /// Can load previous page.
        /// </summary>
        public bool CanLoadPreviousPage
        {
            get => mCanLoadPreviousPage;
            set => Set(() => CanLoadPreviousPage, ref mCanLoadPreviousPage, value);
        }

        /// <summary>
        /// Is pagination support required.
        /// </summary>
        public bool IsPaginationSupportRequired
        {
            get => mIsPaginationSupportRequired;
            set => Set(() => IsPaginationSupportRequired, ref mIsPaginationSupportRequired, value);
        }

        /// <summary>
        /// Is refreshing.
        /// </summary>
        public override bool IsRefreshing => mIsRefreshingFromTims || base.IsRefreshing;

        /// <summary>
        /// Number of items to show per page.
        /// </summary>
        public virtual int? ItemsPerPage => 50;

        /// <summary>
        /// Loaded page number.
        /// </summary>
        public string LoadedPageNumber
        {
            get => mLoadedPageNumber;
            set => Set(() => LoadedPageNumber, ref mLoadedPageNumber, value);
        }

        /// <summary>
        /// RelayCommand for loaded the next page.
        /// </summary>
        public TimsRelayCommand NextPageCommand
            => mNextPageCommand
                ?? (mNextPageCommand = new TimsRelayCommand(
                    async () =>
                    {
                        // The action lock stops a second tap from starting another load while one
                        // is running. The unlock below runs even if LoadNextPage throws.
                        if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mNextPageCommand.Name)))
                        {
                            return;
                        }

                        try
                        {
                            // ConfigureAwait(false) means the unlock may run on a worker thread.
                            await LoadNextPage().ConfigureAwait(false);
                        }
                        finally
                        {
                            ActionLockCoordinator.UnlockAction(BuildActionUri(mNextPageCommand.Name));
                        }
                    }, _CanLoadNextPage));

        /// <summary>
        /// Page count text.
        /// </summary>
        public string PageCountText
        {
            get => mPageCountText;
            set => Set(() => PageCountText, ref mPageCountText, value);
        }

        /// <summary>
        /// All page numbers.
        /// </summary>
        public List<string> PageNumbers
        {
            get => mPageNumbers;
            set => Set(() => PageNumbers, ref mPageNumbers, value);
        }

        /// <summary>
        /// RelayCommand for loaded the previous page.
        /// </summary>
        public TimsRelayCommand PreviousPageCommand
            => mPreviousPageCommand ?? (mPreviousPageCommand = new TimsRelayCommand(
                async () =>
                {
                    // This uses the same lock-and-unlock pattern as NextPageCommand, keyed by this
                    // command's own name.
                    if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mPreviousPageCommand.Name)))
                    {
                        return;
                    }

                    try
                    {
                        await LoadPreviousPage().ConfigureAwait(false);
                    }
                    finally
                    {
                        ActionLockCoordinator.UnlockAction(BuildActionUri(mPreviousPageCommand.Name));
                    }
                }, _CanLoadPreviousPage));

        /// <summary>
        /// Refresh text.
        /// </summary>
        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, mLastRefreshDateTime);

        /// <summary>
        /// Selected page number.
        /// </summary>
        public string SelectedPageNumber
        {
            get
            {
                return mSelectedPageNumber;
            }

            set
            {
                // The selector is 1-based and CurrentPage is 0-based. For example, choosing "3"
                // with CurrentPage 2 is ignored as the page already shown, and choosing "3" loads
                // index 2. A null CountOfPages makes the comparison false, so no jump happens
                // before the page count is known.
                if (value == null || !int.TryParse(value, out int selectedPageNumber)
                    || CurrentPage + 1 == selectedPageNumber || !(CountOfPages >= selectedPageNumber) || IsRefreshing)
                {
                    return;
                }

                // The task is not awaited because a property setter cannot be async. The backing
                // field is not set here; _RefreshPageNumber updates it once the page has loaded.
                LoadPage(selectedPageNumber - 1, true).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Unique local pagination info ID.
        /// </summary>
        public virtual string UniqueLocalPaginationInfoId => string.Empty;

        #endregion

        #region Methods

        /// <summary>
        /// Load refreshed data from a message.
        /// </summary>
        /// <param name="message">Data message.</param>
        public override void LoadRefreshedData(TRefreshMessage message)
        {
            // An authorization failure only clears the refreshing state. The list, cache and page
            // count stay as they were.
            if (message.IsAuthorizationFailure)
            {
                HandleAuthorizationFailure(message);
                _HandleLoadRefreshDataFailure();
            }
            else if ((message.IsSuccess && message.PaginatedResponse != null) || !IsInitialPageAppearance)
            {
                // This branch is reached only after the initial appearance, and only on failure.
                // During the initial appearance a failed message is ignored without an alert.
                if (!message.IsSuccess || message.PaginatedResponse == null)
                {
                    SendOkAlertMessage(
                        "Page Retrieval Failed", $"Retrieving page failed.\r\n\r\n{message.Message}");

                    _HandleLoadRefreshDataFailure();
                }
                else
                {
                    // A null page counts as an empty page, so an empty list is cached for this
                    // page number.
                    List<TRefreshMessageValue> page = message.PaginatedResponse.Page ?? new List<TRefreshMessageValue>();
                    page = FilterRefreshMessageValues(page);

                    // A null page number falls back to page 0.
                    int pageNumber = message.PaginatedResponse.PageNumber ?? 0;
                    PaginationInfo paginationInfo = message.PaginatedResponse.PaginationInfo;
                    CountOfPages = paginationInfo.PageCount;
                    IsPaginationSupportRequired = paginationInfo.IsPaginationSupportRequired;
                    mLastRefreshDateTime = paginationInfo.LastRefreshDateTime;

                    // The cache holds only a contiguous run of page numbers. A new page is kept
                    // only if it extends the run at either end; otherwise the cache is cleared.
                    // For example, with {3,4,5} at the limit of 3, loading 2 evicts 5, loading 6
                    // evicts 3, and loading 8 clears the cache.
                    if (PageCache.Count > 0)
                    {
                        // Remove pages if at cache limit.
                        if (PageCache.Count == CountOfPagesToCache)
                        {
                            // This evicts from the end farthest from the new page, so the cached
                            // run slides toward where the user is browsing.
                            if (pageNumber == PageCache.Keys.First() - 1)
                            {
                                PageCache.Remove(PageCache.Keys.Last());
                            }
                            else if (pageNumber == PageCache.Keys.Last() + 1)
                            {
                                PageCache.Remove(PageCache.Keys.First());
                            }
                            else
                            {
                                PageCache.Clear();
                            }
                        }
                        else if (pageNumber != PageCache.Keys.First() - 1 && pageNumber != PageCache.Keys.Last() + 1)
                        {
                            PageCache.Clear();
                        }
                    }

                    // The page being added is never already in the cache: it was just evicted, the
                    // cache was just cleared, or it lies outside the run. A refresh of a cached
                    // page that is still in the run, such as page 0 while {0,1} are cached, would
                    // make Add throw on the duplicate key.
                    PageCache.Add(
                        pageNumber,
                        page.Select(ConvertToListItem).ToList());

                    CurrentPage = pageNumber;

                    // This rebuilds the "1".."N" picker list only when the page count changes. A
                    // null CountOfPages makes the count differ from any list and produces an empty
                    // list.
                    if (PageNumbers.Count != CountOfPages)
                    {
                        var pageNumbers = new List<string>();

                        for (int i = 1; i <= CountOfPages; i++)
                        {
                            pageNumbers.Add(i.ToString());
                        }

                        PageNumbers = pageNumbers;
                    }

                    _RefreshPageNumber(pageNumber);

                    FinalizeListItems();
                }
            }

            // This runs on every path, including failures, so the controls that the load disabled
            // are always re-enabled.
            ThreadCoordinator.BeginInvokeOnMainThread(_TryEnableNavigationControls);
        }

        /// <summary>
        /// Refresh the page.
        /// </summary>
        public override async Task RefreshData()
        {
            // Controls stay disabled until LoadRefreshedData re-enables them after the response
            // arrives.
            _DisableNavigationControls();

            // A refresh always goes back to the first page on the server.
            await _LoadTimsPage(0).ConfigureAwait(false);
        }

        /// <summary>
        /// Unregister any Messenger messages.
        /// </summary>
        public override void UnregisterMessages()
        {
            PaginatedRefreshDataServiceProxy.ClearLoadDataFunction();
        }

        /// <summary>
        /// Check to see if the next page can be loaded.
        /// </summary>
        /// <returns>True if there is another page based on page count.</returns>
        private bool _CanLoadNextPage()
        {
            // An unknown page count (null) allows paging forward until the server reports a count.
            return (CountOfPages == null || CountOfPages > CurrentPage + 1) && !IsRefreshing;
        }

        /// <summary>
        /// Check to see if the previous page can be loaded.
        /// </summary>
        /// <returns>True if this is not page one.</returns>
        private bool _CanLoadPreviousPage()
        {
            // CurrentPage is 0-based, so 0 is the first page.
            return CurrentPage != 0 && !IsRefreshing;
        }

        /// <summary>
        /// Disable navigation controls.
        /// </summary>
        private void _DisableNavigationControls()
        {
            CanLoadPage = false;
            CanLoadPreviousPage = false;
            CanLoadNextPage = false;
        }

        /// <summary>
        /// Handle when load refresh data fails.
        /// </summary>
        private void _HandleLoadRefreshDataFailure()
        {
            mIsRefreshingFromTims = false;

            RaiseRefreshProperties();
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Retrieve a page from Tims.
        /// </summary>
        /// <param name="pageNumber">Page number.</param>
        /// <returns>Task.</returns>
        private async Task _LoadTimsPage(int pageNumber)
        {
            // This flag feeds IsRefreshing. It is cleared again in FinalizeListItems or
            // _HandleLoadRefreshDataFailure.
            mIsRefreshingFromTims = true;
            RaiseRefreshProperties();
            RaiseCanExecuteChanged();

            // This only requests the page. The data arrives later through the load data function
            // and LoadRefreshedData.
            await GetTimsPage(pageNumber, ItemsPerPage).ConfigureAwait(false);
        }

        /// <summary>
        /// Raise the TapToRefresh property.
        /// </summary>
        private void _RaiseTapToRefresh()
        {
            if (ExecuteTapToRefresh)
            {
                RaisePropertyChanged(() => ShowTapToRefresh);
            }
        }

        /// <summary>
        /// Refresh the page number.
        /// </summary>
        /// <param name="pageNumber">Page number.</param>
        private void _RefreshPageNumber(int pageNumber)
        {
            ThreadCoordinator.BeginInvokeOnMainThread(
                () =>
                {
                    // The backing field is set directly, bypassing the setter, so the setter's
                    // load logic is not triggered. The change is then announced by hand.
                    mSelectedPageNumber = (pageNumber + 1).ToString();
                    RaisePropertyChanged(() => SelectedPageNumber);

                    LoadedPageNumber = mSelectedPageNumber;
                });
        }

        /// <summary>
        /// Try to enable the navigation controls.
        /// </summary>
        private void _TryEnableNavigationControls()
        {
            // Because the constructor sets CheckRefreshingProperty to return false, CanLoadPage is
            // true here unless a subclass replaces it.
            CanLoadPage = !CheckRefreshingProperty();
            CanLoadPreviousPage = CanLoadPage && CurrentPage != 0;
            CanLoadNextPage = CanLoadPage && (CountOfPages == null || CountOfPages > CurrentPage + 1);
        }

        /// <summary>
        /// Try to retrieve a page from the page cache.
        /// </summary>
        /// <param name="pageNumber">Page number.</param>
        /// <returns>True if the page was already in the cache.</returns>
        private bool _TryLoadFromPageCache(int pageNumber)
        {
            bool result = false;

            // A cache hit switches pages at once with no server call or refreshing state.
            if (PageCache.ContainsKey(pageNumber))
            {
                CurrentPage = pageNumber;

                _RefreshPageNumber(pageNumber);
                FinalizeListItems();
                _RaiseTapToRefresh();
                _TryEnableNavigationControls();

                result = true;
            }

            return result;
        }

        /// <summary>
        /// Try to retrieve a page from local data.
        /// </summary>
        /// <param name="pageNumber">Page number.</param>
        /// <returns>True if the page was retrieved from local data.</returns>
        private bool _TryLoadLocalPage(int pageNumber)
        {
            // This assumes TRefreshMessage has a public parameterless constructor.
            var message = Activator.CreateInstance(typeof(TRefreshMessage)) as TRefreshMessage;

            // Set unique pagination info id.
            message.UniqueLocalPaginationInfoId = UniqueLocalPaginationInfoId;

            var localPaginatedRefreshInfo = new LocalPaginatedRefreshInfo<TRefreshMessage, TRefreshMessageValue>
            {
                // Set get local page function
                GetLocalPageFunction = GetLocalPage,

                // Set get all as local page function
                GetAllAsLocalPageFunction = GetAllAsLocalPage,

                // Set load refreshed data action
                LoadRefreshedDataAction = LoadRefreshedData,

                // Set page number property
                PageNumber = pageNumber,

                // Set page size property
                PageSize = ItemsPerPage
            };

            // Give PaginatedDataRefreshServiceProxy the local info so that it may
            //  determine if it can load a local page.
            message.LocalPaginatedRefreshInfo = localPaginatedRefreshInfo;

            // Retrieve data locally if possible.
            return PaginatedRefreshDataServiceProxy.TryLoadLocalPage<TRefreshMessage, TRefreshMessageValue>(message);
        }

        #endregion

        /// <summary>
        /// Application data access.
        /// </summary>
        protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;

        /// <summary>
        /// Paginated Refresh Data ServiceProxy.
        /// </summary>
        protected IPaginatedRefreshDataServiceProxy PaginatedRefreshDataServiceProxy
            => mPaginatedRefreshDataServiceProxy.Value;

        /// <summary>
        /// Convert from refresh message value to list item.
        /// </summary>
        /// <param name="value">Refresh message value.</param>
        /// <returns>List item.</returns>
        protected abstract TListObject ConvertToListItem(TRefreshMessageValue value);

        /// <summary>
        /// Filter refresh message values.
        /// </summary>
        /// <param name="refreshMessageValues">Refresh message values.</param>
        /// <returns>Filtered refresh message values.</returns>
        protected virtual List<TRefreshMessageValue> FilterRefreshMessageValues(
            List<TRefreshMessageValue> refreshMessageValues)
        {
            return refreshMessageValues;
        }

        /// <summary>
        /// Finalize list items.
        /// </summary>
        protected override void FinalizeListItems()
        {
            // If the current page is not cached, ListItems keeps its previous contents.
            if (PageCache.ContainsKey(CurrentPage))
            {
                ListItems = PageCache[CurrentPage];
            }

            base.FinalizeListItems();

            SetPageCountText();

            // This ends the server-refresh state. It also runs when a page comes from the cache.
            mIsRefreshingFromTims = false;
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Get all data as a local page.
        /// </summary>
        /// <returns>Paginated response with local data.</returns>
        protected abstract IPaginatedResponse<TRefreshMessageValue> GetAllAsLocalPage();

        /// <summary>
        /// Get local page.
        /// </summary>
        /// <param name="pageNumber">Page number to retrieve.</param>
        /// <param name="primaryKeys">Primary keys.</param>
        /// <returns>Paginated response with data from the specified page.</returns>
        protected abstract IPaginatedResponse<TRefreshMessageValue> GetLocalPage(
            int pageNumber, string[] primaryKeys);

        /// <summary>
        /// Ger the Tims page.
        /// </summary>
        /// <param name="pageNumber">Page number.</param>
        /// <param name="pageSize">Page size.</param>
        /// <returns>Task.</returns>
        protected abstract Task GetTimsPage(int? pageNumber, int? pageSize);

        /// <summary>
        /// Handle authorization failure.
        /// </summary>
        /// <param name="message">Refresh message.</param>
        protected virtual void HandleAuthorizationFailure(TRefreshMessage message)
        {
        }

        /// <summary>
        /// Initialize the page cache.
        /// </summary>
        protected async void InitializePageCache()
        {
            // The picker and labels are seeded with page "1" before the first load, so they have a
            // value to bind to.
            PageNumbers = new List<string> { "1" };
            mSelectedPageNumber = "1";
            LoadedPageNumber = mSelectedPageNumber;

            await LoadNonCachedPage(0).ConfigureAwait(false);

            // The load data function is registered only after the first local attempt. During the
            // initial appearance a server request is skipped anyway.
            SetLoadDataFunction();
        }

        /// <summary>
        /// Load the next page.
        /// </summary>
        /// <returns>Task.</returns>
        protected async Task LoadNextPage()
        {
            // With an empty cache this starts at page 0. Otherwise it moves to CurrentPage + 1.
            int pageNumber = PageCache.Count == 0 ? 0 : CurrentPage + 1;
            // With a known count, a page past the end is served only from the cache and is never
            // requested.
            bool loadNonCachedPage = CountOfPages == null || CountOfPages > pageNumber;

            await LoadPage(pageNumber, loadNonCachedPage).ConfigureAwait(true);
        }

        /// <summary>
        /// Load a page that is not already cached.
        /// </summary>
        /// <param name="pageNumber">Page number.</param>
        /// <returns>Task.</returns>
        protected async Task LoadNonCachedPage(int pageNumber)
        {
            // First try to load from local data.
            if (!_TryLoadLocalPage(pageNumber))
            {
                // If it was not loaded locally, load if from Tims.
                if (CountOfPages == null || CountOfPages > pageNumber)
                {
                    // During the initial appearance only local data is used. No server request is
                    // made.
                    if (!IsInitialPageAppearance)
                    {
                        await _LoadTimsPage(pageNumber).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Load a page, preferably form page cache.
        /// </summary>
        /// <param name="pageNumber">Page number.</param>
        /// <param name="loadNonCachedPage">True to load a non cached page.</param>
        /// <returns>Task.</returns>
        protected async Task LoadPage(int pageNumber, bool loadNonCachedPage)
        {
            _DisableNavigationControls();

            // A cache miss with loadNonCachedPage false leaves the controls disabled, since
            // nothing re-enables them on this path.
            if (!_TryLoadFromPageCache(pageNumber) && loadNonCachedPage)
            {
                await LoadNonCachedPage(pageNumber).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Load the previous page.
        /// </summary>
        /// <returns>Task.</returns>
        protected async Task LoadPreviousPage()
        {
            // On page 0 with a non-empty cache this computes -1. That page is not in the cache and
            // is then requested as non-cached.
            int pageNumber = PageCache.Count == 0 ? 0 : CurrentPage - 1;

            await LoadPage(pageNumber, true).ConfigureAwait(false);
        }

        /// <summary>
        /// Raise per page properties.
        /// </summary>
        protected void RaiseCanExecuteChanged()
        {
            // Command state is not pushed during the initial appearance. The command getters
            // create the commands lazily if needed.
            if (!IsInitialPageAppearance)
            {
                ThreadCoordinator.BeginInvokeOnMainThread(
                () =>
                    {
                        NextPageCommand.RaiseCanExecuteChanged();
                        PreviousPageCommand.RaiseCanExecuteChanged();
                    });
            }
        }

        /// <summary>
        /// Set Paginated Refresh Data ServiceProxy load data function.
        /// </summary>
        protected override void SetLoadDataFunction()
        {
            PaginatedRefreshDataServiceProxy.SetLoadDataFunction(LoadDataFunction);
        }

        /// <summary>
        /// Set the page count text.
        /// </summary>
        protected void SetPageCountText()
        {
            // The leading space is intended, so the text follows the page number, as in "2 of 7".
            // The text stays empty when pagination is off or the count is unknown.
            PageCountText = IsPaginationSupportRequired && CountOfPages != null ? $" of {CountOfPages.Value}" : string.Empty;
        }
    }
}
