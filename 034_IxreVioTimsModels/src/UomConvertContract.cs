using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Container for base UOM convert contract information
    /// </summary>
    public class UomConvertContract : IContract
    {
        /// <summary>
        /// Conversion factor
        /// </summary>
        public decimal ConversionFactor { get; set; }

        /// <summary>
        /// Description of contract
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The expiration date of the contract
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Last change date of the contract
        /// </summary>
        public DateTime? LastChangeDate { get { return null; } set { } }

        /// <summary>
        /// Location of the product
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Product part
        /// </summary>
        public string Part { get; set; }

        /// <summary>
        /// Start date of the contract
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Supplier of the product
        /// </summary>
        public string Supplier { get; set; }

        /// <summary>
        /// Unit of measure
        /// </summary>
        public string UnitOfMeasure { get; set; }
    }
}
