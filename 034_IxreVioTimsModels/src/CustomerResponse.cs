using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Represents a CustomerResponse
    /// </summary>
    public class CustomerResponse
    {
        /// <summary>
        /// Represents a list of Customers
        /// </summary>
        public List<Customer> Customers { get; set; }
    }
}
