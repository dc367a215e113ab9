using System.Collections.Generic;
using IxreVio.MobileCore.Models.Pagination;

namespace IxreVio.MobileCore.Interfaces
{
    /// <summary>
    /// Paging fields are nullable, so callers must handle a response with no page number, size or
    /// total. Page is read-only at the interface level.
    /// </summary>
    public interface IPaginatedResponse<TValue> where TValue : class
    {
        /// <summary>
        /// The current page
        /// </summary>
        List<TValue> Page { get; }

        /// <summary>
        /// The page number
        /// </summary>
        int? PageNumber { get; set; }

        /// <summary>
        /// The length of the pages
        /// </summary>
        int? PageSize { get; set; }

        /// <summary>
        /// Pagination info
        /// </summary>
        PaginationInfo PaginationInfo { get; set; }

        /// <summary>
        /// The count of items in the request that were criteria matches
        /// </summary>
        int? TotalCount { get; set; }
    }
}
