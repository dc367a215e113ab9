/*
 * Lot on an order line, with quantity and ship-or-return direction.
 */
using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class OrderLot
    {
        public string LotNumber { get; set; }

        public string ManufacturerLotNumber { get; set; }

        public Guid OrderLotId { get; set; }

        public decimal Quantity { get; set; }

        public ShipOrReturn ShipOrReturn { get; set; }
    }
}
