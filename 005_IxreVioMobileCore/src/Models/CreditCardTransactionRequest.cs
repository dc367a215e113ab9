using System;

namespace IxreVio.MobileCore.Models
{
    /// <summary>
    /// A request object containing order ids to process
    /// </summary>
    public class CreditCardTransactionRequest
    {
        /// <summary>
        /// Gets or sets the order ids.
        /// </summary>
        /// <value>
        /// The order ids.
        /// </value>
        public Guid[] OrderIds { get; set; }
    }
}
