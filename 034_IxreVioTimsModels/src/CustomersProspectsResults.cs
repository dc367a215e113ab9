using IxreVio.MobileCore.Core;
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Models to contain a results from the Customer and Prospects services
    /// </summary>
    public class CustomersProspectsResults
    {
        /// <summary>
        /// Represents CustomersResult
        /// </summary>
        public Result<List<Customer>> CustomersResult { get; set; }

        /// <summary>
        /// Represents ProspectsResult
        /// </summary>
        public Result<ProspectsListResponse> ProspectsResult { get; set; }
    }
}
