/*
 * Holds one page of items along with its page number, page size, total count and pagination
 * details. DataAccessBase builds these with only Page and PageNumber filled, so the other fields
 * stay null.
 */
using System.Collections.Generic;

namespace IxreVio.MobileCore.Models.Pagination
{
    public class PaginatedResponse<TPageViewModel> : Interfaces.IPaginatedResponse<TPageViewModel> where TPageViewModel : class
    {
        #region Public Properties

        public List<TPageViewModel> Page { get; set; }
        
        public int? PageNumber { get; set; }

        public int? PageSize { get; set; }

        public PaginationInfo PaginationInfo { get; set; }

        public int? TotalCount { get; set; }

        #endregion Public Properties
    }
}
