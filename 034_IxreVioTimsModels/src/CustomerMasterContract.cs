using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Contract information for a Customer Master
    /// </summary>
    public class CustomerMasterContract
    {
        /// <summary>
        /// The customer or prospect's CustomerCode
        /// </summary>
        public string CustomerCode { get; set; }

        /// <summary>
        /// Expiration date of contract
        /// </summary>
        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Link to master/parent customer, null/empty if customer does not have one
        /// </summary>
        public string MasterCustomerCode { get; set; }

        /// <summary>
        /// Start date of contract
        /// </summary>
        public DateTime StartDate { get; set; }
    }
}
