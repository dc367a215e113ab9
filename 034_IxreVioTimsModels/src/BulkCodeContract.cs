using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Base contract class for bulk codes
    /// </summary>
    public class BulkCodeContract : IContract
    {
        /// <summary>
        /// Bulk code key
        /// </summary>
        public string BulkCode { get; set; }

        /// <summary>
        /// Bulk code description
        /// </summary>
        public string BulkCodeDescription { get; set; }

        /// <summary>
        /// CCF Price column.
        /// </summary>
        public decimal CcfPrice { get; set; }

        /// <summary>
        /// Expiration date for Bulk code contract
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Last recorded update
        /// </summary>
        public DateTime? LastChangeDate { get { return LastPriceChangeDate; } set { } }

        /// <summary>
        /// Last recorded update
        /// </summary>
        public DateTime? LastPriceChangeDate { get; set; }

        /// <summary>
        /// Date to begin Bulk code contract
        /// </summary>
        public DateTime? StartDate { get; set; }

    }
}
