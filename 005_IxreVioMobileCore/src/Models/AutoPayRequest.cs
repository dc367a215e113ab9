/*
 * Builds a paginated service request for one customer's auto-pay data, passing the page number and
 * page size to the base request.
 */
using System;
using IxreVio.MobileCore.Interfaces.Pagination;
using IxreVio.MobileCore.Models.Pagination;


namespace IxreVio.MobileCore.Models
{
    public class AutoPayRequest : BasePaginatedServiceRequest
    {
        public AutoPayRequest(Guid customerId, int? pageNumber, int? pageSize) : base(pageNumber, pageSize)
        {
            // The local pagination id comes from the customer id, so requests for different
            // customers get different ids.
            UniqueLocalPaginationInfoId = customerId.ToString();
            CustomerId = customerId;
        }

        public Guid CustomerId { get; }
    }
}
