namespace IxreVio.MobileCore.Models
{
    /// <summary>
    /// the object returned from the service
    /// </summary>
    public class CreditCardTransactionResponse
    {
        /// <summary>
        /// Gets or sets the credit card transactions.
        /// </summary>
        /// <value>
        /// The credit card transactions.
        /// </value>
        public CreditCardTransaction[] CreditCardTransactions { get; set; }
    }
}
