using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Containter of guaranteed quantity contract
    /// </summary>
    public class GuaranteedQuantityContract : IContract
    {
        /// <summary>
        /// Description of contract
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Expiration date of the contract
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Item description
        /// </summary>
        public string ItemDescription { get; set; }

        /// <summary>
        /// Last changed date
        /// </summary>
        public DateTime? LastChangeDate { get { return null; } set { } }

        /// <summary>
        /// Location of cylinder
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Cylinder part
        /// </summary>
        public string Part { get; set; }

        /// <summary>
        /// Quantity of cylinders
        /// </summary>
        public decimal Quantity { get; set; }

        /// <summary>
        /// Start date of contract
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Submitted by
        /// </summary>
        public string SubmittedBy { get; set; }

        /// <summary>
        /// Contract supplier
        /// </summary>
        public string Supplier { get; set; }
    }
}
