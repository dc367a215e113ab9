/*
 * Paged request for one customer's open orders; page number and size pass to the paginated base
 * unchanged.
 */
using System;
using IxreVio.MobileCore.Models.Pagination;

namespace IxreVio.Tims.Models
{
    public class OpenOrdersRequest : BasePaginatedServiceRequest
    {
        public OpenOrdersRequest(Guid customerId,
                                 int? pageNumber = null,
                                 int? pageSize = null)
            : base(pageNumber, pageSize)
        {
            // The customer Guid's string becomes the pagination id, so requests for the same
            // customer share one id and different customers get different ones.
            UniqueLocalPaginationInfoId = customerId.ToString();
            CustomerId = customerId;
        }

        public Guid CustomerId { get; set; }
    }
}
