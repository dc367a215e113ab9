using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Base tax code contract class
    /// </summary>
    public class TaxCodeContract : IContract
    {
        /// <summary>
        /// Alternate tax code
        /// </summary>
        public string AlternateTaxCode { get; set; }

        /// <summary>
        /// Customer taxable regions
        /// </summary>
        public int CustomerTaxableRegions { get; set; }

        /// <summary>
        /// Tax code
        /// </summary>
        public string CustomerTaxCode { get; set; }

        /// <summary>
        /// Tax code description
        /// </summary>
        public string CustomerTaxCodeDescription { get; set; }

        /// <summary>
        /// Exempt code
        /// </summary>
        public decimal ExemptCode { get; set; }

        /// <summary>
        /// Expiration date of tax code contract
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Last change date
        /// </summary>
        public DateTime? LastChangeDate { get; set; }

        /// <summary>
        /// Last sales date
        /// </summary>
        public DateTime? LastSalesDate { get; set; }

        /// <summary>
        /// Special tax code
        /// </summary>
        public string SpecialTaxCode { get; set; }

        /// <summary>
        /// Start date of the contract
        /// </summary>
        public DateTime? StartDate { get { return StartingDate;} set { } }

        /// <summary>
        /// Starting date of the contract
        /// </summary>
        public DateTime? StartingDate { get; set; }

        /// <summary>
        /// Tax flag
        /// </summary>
        public decimal TaxFlag { get; set; }
    }
}
