using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Holder for base product category contract model
    /// </summary>
    public class ProductCategoryContract : IContract
    {
        /// <summary>
        /// Description of the product category
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Expiration date of the product category contract
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Expiration date of the firm contract
        /// </summary>
        public DateTime? FirmExpiration { get; set; }

        /// <summary>
        /// Indicates whether or not the customer is directed to price firm
        /// </summary>
        public bool FirmPricing { get; set; }

        /// <summary>
        /// Gross margin percent
        /// </summary>
        public decimal GrossMarginPercent { get; set; }

        /// <summary>
        /// Last date of the record change
        /// </summary>
        public DateTime? LastChangeDate { get; set; }

        /// <summary>
        /// Last date of sale
        /// </summary>
        public DateTime? LastSaleDate { get; set; }

        /// <summary>
        /// Price level of the contract
        /// </summary>
        public decimal PriceLevel { get; set; }

        /// <summary>
        /// Pricing level discount
        /// </summary>
        public decimal PriceLevelDiscount { get; set; }

        /// <summary>
        /// Product category code
        /// </summary>
        public string ProductCategoryCode { get; set; }

        /// <summary>
        /// Start data of the contract
        /// </summary>
        public DateTime? StartDate { get { return StartingDate; } set { } }

        /// <summary>
        /// Started date of the record
        /// </summary>
        public DateTime? StartingDate { get; set; }
    }
}
