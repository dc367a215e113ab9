/*
 * Base for service requests that carry optional paging values, which are fixed at construction.
 * Subclasses set UniqueLocalPaginationInfoId, and it is left out of JSON.
 */
using IxreVio.MobileCore.Interfaces.Pagination;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.Pagination
{
    public abstract class BasePaginatedServiceRequest : IPaginatedServiceRequest
    {
        #region Protected Constructors

        protected BasePaginatedServiceRequest(int? pageNumber, int? pageSize)
        {
            // The page number is dropped when there is no page size. For example, (3, null) gives
            // both as null, while (3, 50) keeps 3 and 50.
            PageNumber = pageSize == null ? null : pageNumber;
            PageSize = pageSize;
        }

        #endregion Protected Constructors

        #region Public Properties

        public int? PageNumber { get; }

        public int? PageSize { get; }

        [JsonIgnore]
        public string UniqueLocalPaginationInfoId { get; protected set; }

        #endregion Public Properties
    }
}
