using IxreVio.MobileCore.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Information for request to get a list of customers
    /// </summary>
    public class CustomersListRequest
    {
        /// <summary>
        /// Represents the specific customer we are loading.
        /// Null for all customers.
        /// </summary>
        public String CustomerCode { get; set; }

        /// <summary>
        /// Customer Ids to target
        /// </summary>
        public Guid[] CustomerIds { get; set; }

        /// <summary>
        /// Represents CustomerSearchType
        /// </summary>
        public CustomerSearchType CustomerSearchType { get; set; }

        /// <summary>
        /// Lookup flag
        /// </summary>
        public bool IsLookup { get; set; }

        /// <summary>
        /// One salesperson ID to ultimately target
        /// </summary>
        public string SalesPerson { get; set; }

        /// <summary>
        /// Collection of Salespersons to query for
        /// </summary>
        public List<string> SalesPersons { get; set; }

        /// <summary>
        /// Customer search text
        /// </summary>
        public string SearchText { get; set; }
    }
}
