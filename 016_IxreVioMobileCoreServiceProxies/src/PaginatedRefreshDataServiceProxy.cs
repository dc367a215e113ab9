/*
 * Tracks pagination state per value type in local storage for paged server responses and decides
 * whether a page can be served locally. One dispatcher, guarded by the inherited lock, branches on
 * whether the message carries local paging info. Without it, a server response is recorded: the
 * local table may be wiped when the paging shape changes, the bookkeeping is saved and the
 * inherited load callback runs. With it, a page already recorded is rebuilt from the local
 * database through the message's own callbacks. Entries are keyed by an optional id plus the value
 * type's name.
 */
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Interfaces.RefreshData;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.MobileCore.Models.Sqlite;

namespace IxreVio.MobileCore.ServiceProxies
{
    public class PaginatedRefreshDataServiceProxy : BaseRefreshDataServiceProxy, IPaginatedRefreshDataServiceProxy
    {
        #region Composed Services
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess =
            new LazyDependency<IApplicationDataAccess>();
        protected IApplicationDataAccess ApplicationDataAccess
        {
            get { return mApplicationDataAccess.Value; }
        }
        #endregion

        /// <summary>
        /// Ceiling division: 25 items at 10 per page gives 2 full pages plus 1 for the remainder,
        /// so 3. A pageLength of zero would divide by zero, which is why the caller below checks
        /// pageSize first.
        /// </summary>
        public int GetPageCount(int totalItems, int pageLength)
        {
            int result = totalItems / pageLength;
            // Add 1 more page to accommodate the remainder of the data
            if ((totalItems % pageLength) > 0)
            {
                result++;
            }

            return result;
        }

        /// <summary>
        /// Both public methods run the same dispatcher, so the branch taken depends only on the
        /// message; this one just discards the bool.
        /// </summary>
        public void HandleTimsRefreshMessage<TRefreshMessage, TRefreshMessageValue>(TRefreshMessage refreshMessage)
            where TRefreshMessage : class, IPaginatedRefreshMessage<TRefreshMessage, TRefreshMessageValue>
            where TRefreshMessageValue : class
        {
            this._ExcutePaginationInfoRequest<TRefreshMessage, TRefreshMessageValue>(refreshMessage);
        }

        public bool TryLoadLocalPage<TRefreshMessage, TRefreshMessageValue>(TRefreshMessage refreshMessage)
            where TRefreshMessage : class, IPaginatedRefreshMessage<TRefreshMessage, TRefreshMessageValue>
            where TRefreshMessageValue : class
        {
            return this._ExcutePaginationInfoRequest<TRefreshMessage, TRefreshMessageValue>(refreshMessage);
        }

        /// <summary>
        /// Holding PadLock serializes the read-modify-write of the stored LocalPaginationInfo
        /// across calls on this instance. The server-response branch always returns true; the local
        /// branch returns whether the page was found.
        /// </summary>
        private bool _ExcutePaginationInfoRequest<TRefreshMessage, TRefreshMessageValue>(TRefreshMessage refreshMessage)
            where TRefreshMessage : class, IPaginatedRefreshMessage<TRefreshMessage, TRefreshMessageValue>
            where TRefreshMessageValue : class
        {
            lock (this.PadLock)
            {
                var result = true;
                if (refreshMessage.LocalPaginatedRefreshInfo == null)
                {
                    this._HandleTimsRefreshMessage<TRefreshMessage, TRefreshMessageValue>(refreshMessage);
                }
                else
                {
                    result = this._TryLoadLocalPage<TRefreshMessage, TRefreshMessageValue>(refreshMessage);
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the whole stored bookkeeping together with the entry for the key, or a fresh
        /// PaginationInfo when none exists; the fresh one is not added to the dictionary here.
        /// </summary>
        private System.Tuple<LocalPaginationInfo, PaginationInfo> _GetAllPaginationInfo(string paginationInfoKey)
        {
            var localPaginationInfo = this._GetLocalPaginationInfo();
            var paginationInfo = localPaginationInfo.PaginationInfos.ContainsKey(paginationInfoKey)
                ? localPaginationInfo.PaginationInfos[paginationInfoKey]
                : new PaginationInfo();

            return new System.Tuple<LocalPaginationInfo, PaginationInfo>(localPaginationInfo, paginationInfo);
        }

        private LocalPaginationInfo _GetLocalPaginationInfo()
        {
            return this.ApplicationDataAccess
                .Select<LocalPaginationInfo>(ApplicationDataAccessKeyType.LocalPaginationInfo);
        }

        /// <summary>
        /// The id (null treated as empty) is followed by the type's full name, so the same id used
        /// with two value types produces two separate keys.
        /// </summary>
        private string _GetLocalPaginationInfoKey<TValue>(string uniqueLocalPaginationInfoId) where TValue : class
        {
            return (uniqueLocalPaginationInfoId ?? string.Empty) + typeof(TValue)?.ToString();
        }

        private void _HandleTimsRefreshMessage<TRefreshMessage, TRefreshMessageValue>(TRefreshMessage refreshMessage)
            where TRefreshMessage : class, IPaginatedRefreshMessage<TRefreshMessage, TRefreshMessageValue>
            where TRefreshMessageValue : class
        {
            // A failed message skips all bookkeeping but still reaches the load callback below.
            if (refreshMessage.IsSuccess)
            {
                var localPaginationInfoKey = this._GetLocalPaginationInfoKey<TRefreshMessageValue>(refreshMessage.UniqueLocalPaginationInfoId);
                var paginationInfos = this._GetAllPaginationInfo(localPaginationInfoKey);
                var localPaginationInfo = paginationInfos.Item1;
                var paginationInfo = paginationInfos.Item2;
                var pageNumber = refreshMessage.PaginatedResponse.PageNumber ?? 0;
                // No page number, page 0, an unknown total or a total that differs from the stored
                // one each count as a new dataset. The local table is then cleared through the
                // message's delete action and the bookkeeping restarts, so pages from an older
                // dataset are not mixed in.
                if (refreshMessage.PaginatedResponse.PageNumber == null ||
                    pageNumber == 0 ||
                    refreshMessage.PaginatedResponse.TotalCount == null ||
                    paginationInfo.TotalItemCount != refreshMessage.PaginatedResponse.TotalCount)
                {
                    if (refreshMessage.TimsPaginatedRefreshInfo.DeleteAllFromDatabaseAction != null)
                    {
                        refreshMessage.TimsPaginatedRefreshInfo.DeleteAllFromDatabaseAction.Invoke();
                    }
                    paginationInfo = new PaginationInfo();
                }
                // Page size falls back to the item count of the page, then to 0. The total falls
                // back to the page size, so an unpaged response of 7 items gives a total of 7.
                int pageSize = refreshMessage.PaginatedResponse.PageSize ?? refreshMessage.PaginatedResponse.Page?.Count ?? 0;
                int totalItemCount = refreshMessage.PaginatedResponse.TotalCount ?? pageSize;
                // With no page size the previous page count is kept (0 after a reset) instead of
                // dividing; otherwise, e.g., a total of 45 at 20 per page gives 3 pages.
                int pageCount = (pageSize == 0) ? paginationInfo.PageCount : this.GetPageCount(totalItemCount, pageSize);
                paginationInfo.TotalItemCount = totalItemCount;
                paginationInfo.PageCount = pageCount;
                // Paging is only needed when the server sent both a page number and a total and
                // there is more than one page.
                paginationInfo.IsPaginationSupportRequired = refreshMessage.PaginatedResponse.PageNumber != null &&
                    refreshMessage.PaginatedResponse.TotalCount != null && pageCount > 1;
                // Each downloaded page stores the primary keys it brought, and these are later
                // handed to the local page loader.
                if (paginationInfo.IsPaginationSupportRequired)
                {
                    // Assigning by key replaces this page's entry when the same page arrives
                    // again without a reset.
                    paginationInfo.DownloadedPages[pageNumber] = refreshMessage.TimsPaginatedRefreshInfo.GetPrimaryKeyValues();
                }
                else
                { // There is only 1 page, pass in empty array because we won't need to check for this data in the database at all
                    paginationInfo.DownloadedPages[pageNumber] = new string[0];
                }
                paginationInfo.LastRefreshDateTime = System.DateTime.Now;
                // The old entry is removed first so that Add stores the updated info under the
                // same key; the whole LocalPaginationInfo is then written back before the new rows
                // are saved.
                if (localPaginationInfo.PaginationInfos.ContainsKey(localPaginationInfoKey))
                {
                    localPaginationInfo.PaginationInfos.Remove(localPaginationInfoKey);
                }
                localPaginationInfo.PaginationInfos.Add(localPaginationInfoKey, paginationInfo);
                this.ApplicationDataAccess.Insert<LocalPaginationInfo>(ApplicationDataAccessKeyType.LocalPaginationInfo, localPaginationInfo);
                if (refreshMessage.TimsPaginatedRefreshInfo.SaveNewToDatabaseAction != null)
                {
                    refreshMessage.TimsPaginatedRefreshInfo.SaveNewToDatabaseAction.Invoke();
                }
                // Attached so the load callback sees the current paging state.
                refreshMessage.PaginatedResponse.PaginationInfo = paginationInfo;
            }
            // Runs for failed messages too; its bool result is ignored.
            if (this.LoadDataFunction != null)
            {
                this.LoadDataFunction.Invoke(refreshMessage);
            }
        }

        /// <summary>
        /// Requires LocalPaginatedRefreshInfo.PageNumber to have a value, because .Value is read
        /// without a check.
        /// </summary>
        private bool _TryLoadLocalPage<TRefreshMessage, TRefreshMessageValue>(TRefreshMessage refreshMessage)
            where TRefreshMessage : class, IPaginatedRefreshMessage<TRefreshMessage, TRefreshMessageValue>
            where TRefreshMessageValue : class
        {
            int pageNumber = refreshMessage.LocalPaginatedRefreshInfo.PageNumber.Value;
            var localPaginationInfoKey = this._GetLocalPaginationInfoKey<TRefreshMessageValue>(refreshMessage.UniqueLocalPaginationInfoId);
            var paginationInfos = this._GetAllPaginationInfo(localPaginationInfoKey);
            var paginationInfo = paginationInfos.Item2;
            // True only when an earlier server response recorded this page number under the key;
            // otherwise nothing is loaded and false is returned.
            bool result = paginationInfo?.DownloadedPages?.ContainsKey(pageNumber) ?? false;
            if (result)
            {
                // Paged data is rebuilt from the primary keys stored for that page; single-page
                // data is loaded whole, since its stored key list is empty.
                refreshMessage.PaginatedResponse = paginationInfo.IsPaginationSupportRequired ?
                    refreshMessage.LocalPaginatedRefreshInfo.GetLocalPageFunction.Invoke(pageNumber, paginationInfo.DownloadedPages[pageNumber])
                    : refreshMessage.LocalPaginatedRefreshInfo.GetAllAsLocalPageFunction.Invoke();
                refreshMessage.PaginatedResponse.PaginationInfo = paginationInfo;
                refreshMessage.LocalPaginatedRefreshInfo.LoadRefreshedDataAction.Invoke(refreshMessage);
            }

            return result;
        }
    }
}
