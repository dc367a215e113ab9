using IxreVio.MobileCore.Models.Pagination;
using System;
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
	/// <summary>
	/// Provides a customer's past accounts receivable documents.
	/// </summary>
	public class CustomerAccountsReceivableDocumentResponse : BasePaginatedServiceResponse
    {
        /// <summary>
        /// Represents a list of CustomerArDocuments
        /// </summary>
        public List<CustomerArDocument> AccountsReceivableDocumentInfo { get; set; }

        /// <summary>
        /// Represents a Customer Code
        /// </summary>
        public String CustomerCode { get; set; }

        /// <summary>
        /// Represents the Total Amount past due for a customer.
        /// </summary>
        public Decimal? TotalCurrentAmount { get; set; }

        /// <summary>
        /// Represents the Total Amount past due for a customer.
        /// </summary>
        public Decimal? TotalPastDueAmount { get; set; }
    }
}
