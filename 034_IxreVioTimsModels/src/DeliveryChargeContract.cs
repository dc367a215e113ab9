using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Delivery charge contracts container
    /// </summary>
    public class DeliveryChargeContract : IContract
    {
        /// <summary>
        /// Amount of the delivery charge
        /// </summary>
        public decimal DeliveryChargeAmount { get; set; }

        /// <summary>
        /// Description of the delivery charge
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Expiration date of the delivery charge
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Last change date of delivery charge contract
        /// </summary>
        public DateTime? LastChangeDate { get; set; }

        /// <summary>
        /// Last sale date of delivery charge contract
        /// </summary>
        public DateTime? LastSaleDate { get; set; }

        /// <summary>
        /// Contract location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Contract part
        /// </summary>
        public string Part { get; set; }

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
