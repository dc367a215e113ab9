using IxreVio.MobileCore.Models.Pagination;
using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Provides details of which Customer is requested. 
    /// </summary>
    /// <remarks>
    /// Note: Objects in this class hierarchy are NOT intended for local caching. 
    /// </remarks>
    public class CustomerArDocumentRequest : BasePaginatedServiceRequest
    {
        /// <summary>
        /// Represents a Customer Code
        /// </summary>
        public String CustomerCode { get; set; }

        /// <summary>
        /// Represents CustomerId
        /// </summary>
        public Guid CustomerId { get; set; }

        /// <summary>
        /// Customer AR Document Request object to wrap incoming request parameters.
        /// </summary>
        /// <param name="customerId"></param>
        /// <param name="pageNumber"></param>
        /// <param name="pageSize"></param>
        public CustomerArDocumentRequest(Guid customerId, int? pageNumber = null, int? pageSize = null) : base(pageNumber, pageSize)
        {
            // Pagination state is keyed by the customer's Guid string, so each customer keeps its
            // own paging info. Two requests for the same customer share that key, even if their
            // page sizes differ.
            base.UniqueLocalPaginationInfoId = customerId.ToString();
            // CustomerCode is not set here and stays null unless the caller assigns it after
            // construction.
            CustomerId = customerId;
        }
    }
}
