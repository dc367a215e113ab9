using IxreVio.MobileCore.Models;
using Newtonsoft.Json;
using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Auto Pays located against a customer.
    /// </summary>
    public class CustomerAutoPay : CreditCardAutoPay
    {
        /// <summary>
        /// Represents CustomerId
        /// </summary>
        public Guid CustomerId { get; set; }

        /// <summary>
        /// Represents UseInOrderEntry
        /// </summary>
        public Boolean UseInOrderEntry { get; set; }
    }
}
