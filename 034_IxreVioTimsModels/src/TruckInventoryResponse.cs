/*
 * Returns a truck's Inventory items as an array together with the TruckId they belong to.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class TruckInventoryResponse
    {
        #region Public Members

        public Guid TruckId { get; set; }
        public Inventory[] TruckInventoryItems { get; set; }

        #endregion
    }
}
