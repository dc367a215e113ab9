/*
 * One page of open orders, carrying paging data from the paginated response base.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.Models.Pagination;

namespace IxreVio.Tims.Models
{
    public class OpenOrdersResponse : BasePaginatedServiceResponse
    {
        public List<Order> Orders { get; set; }
    }
}
