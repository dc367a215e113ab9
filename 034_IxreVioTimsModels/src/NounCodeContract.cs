using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Base noun code contract object
    /// </summary>
    public class NounCodeContract : IContract
    {
        /// <summary>
        /// Discount percent
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// Expiration date of the contract
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Last change date of the contract
        /// </summary>
        public DateTime? LastChangeDate { get; set; }

        /// <summary>
        /// Noun code
        /// </summary>
        public string NounCode { get; set; }

        /// <summary>
        /// Price level of contract
        /// </summary>
        public decimal PriceLevel { get; set; }

        /// <summary>
        /// Start date for the contract
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Supplier of contract
        /// </summary>
        public string Supplier { get; set; }
    }
}
