using System;

namespace IxreVio.MobileCore.Models
{
    /// <summary>
    /// A shipping option.
    /// </summary>
    public class ShipVia
    {
        #region Property Definitions
        public decimal Code { get; set; }
        public string Description { get; set; }
        public bool IsDefault { get; set; }
        public bool IsDefined { get; set; }
        // the id assigned to the Ship Via. If not defined, the code will be the Ship Via value.
        public string Key => ShipViaId.HasValue ? ShipViaId.Value.ToString() : Code != decimal.Zero ? Code.ToString() : string.Empty;
        /// <summary>
        /// Marks options that add a delivery charge to the order.
        /// </summary>
        public bool RequiresDeliveryCharge { get; set; }
		public string ShipViaCode { get; set; }
		public Guid? ShipViaId { get; set; }
        #endregion
    }
}
