using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Base representation of discount contract at customer level
    /// </summary>
    public class DiscountContract : IContract
    {
        /// <summary>
        /// Customer discount
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// Discount code
        /// </summary>
        public string DiscountCode { get; set; }

        /// <summary>
        /// Expiration date of contract
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Indicates whether or not pricing is firm
        /// </summary>
        public bool FirmPricing { get; set; }

        /// <summary>
        /// Firm pricing expiration date
        /// </summary>
        public DateTime? FirmPricingExpirationDate { get; set; }

        /// <summary>
        /// Gross margin percent
        /// </summary>
        public decimal GrossMarginPercent { get; set; }

        /// <summary>
        /// Date of last record modification
        /// </summary>
        public DateTime? LastChangeDate { get; set; }

        /// <summary>
        /// Data of last price change
        /// </summary>
        public DateTime? LastPriceChangeDate { get; set; }

        /// <summary>
        /// Last date of sale
        /// </summary>
        public DateTime? LastSaleDate { get; set; }

        /// <summary>
        /// Price level of the contract
        /// </summary>
        public decimal PriceLevel { get; set; }

        /// <summary>
        /// Indicates whether the customer gets a pricing catalog
        /// </summary>
        public bool SendCatalog { get; set; }

        /// <summary>
        /// Contract start date
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Contract supplier
        /// </summary>
        public string Supplier { get; set; }
    }
}
