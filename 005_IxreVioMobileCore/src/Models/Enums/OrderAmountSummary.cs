namespace IxreVio.MobileCore.Models.Enums
{
	/// <summary>
	/// Class is used to provide a summary of order totals
	/// </summary>
    public class OrderAmountSummary
    {
		/// <summary>
		/// Gets or sets the customer portion.
		/// </summary>
		/// <value>The customer portion.</value>
        public decimal CustomerPortion { get; set; }

		/// <summary>
		/// Gets or sets the delivery charge.
		/// </summary>
		/// <value>The delivery charge.</value>
        public decimal DeliveryCharge { get; set; }

		/// <summary>
		/// Gets or sets the freight charge.
		/// </summary>
		/// <value>The freight charge.</value>
        public decimal FreightCharge { get; set; }

		/// <summary>
		/// Gets or sets the line delivery charge total.
		/// </summary>
		/// <value>The line delivery charge total.</value>
        public decimal LineDeliveryChargeTotal { get; set; }

		/// <summary>
		/// Gets or sets the other charge.
		/// </summary>
		/// <value>The other charge.</value>
        public decimal OtherCharge { get; set; }

		/// <summary>
		/// Gets or sets the other total.
		/// </summary>
		/// <value>The other total.</value>
        public decimal OtherTotal { get; set; }

		/// <summary>
		/// Gets or sets the sale amount.
		/// </summary>
		/// <value>The sale amount.</value>
        public decimal SaleAmount { get; set; }

		/// <summary>
		/// Gets or sets the tax amount total.
		/// </summary>
		/// <value>The tax amount total.</value>
        public decimal TaxAmountTotal { get; set; }

		/// <summary>
		/// Gets or sets the total sale.
		/// </summary>
		/// <value>The total sale.</value>
        public decimal TotalSale { get; set; }
   }
}
