/*
 * Describes one line of a truck order: the item, quantities, tracking requirements and the gas
 * serial numbers or rental assets attached to it.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;

namespace IxreVio.Tims.Models
{
    public class TruckOrderLine
    {
        #region Public Members

        public int CylindersReturned { get; set; }
        public int CylindersShipped { get; set; }
        public int DecimalsInVolume { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// GasSerialNumbers and RentalAssetNumbers are arrays with no initializer, so they are null
        /// until assigned.
        /// </summary>
        public OrderLineGasSerialNumber[] GasSerialNumbers { get; set; }
        public Guid? InventoryLocationId { get; set; }
        /// <summary>
        /// IsBulkRental is nullable, so unlike the other flags it has a third, unset state.
        /// </summary>
        public bool? IsBulkRental { get; set; }
        public bool IsFeeItem { get; set; }
        public bool IsLotTracked { get; set; }
        public bool IsNonStockSpecial { get; set; }
        public bool IsSerialNumberRequired { get; set; }
        public bool IsSpecial { get; set; }
        public bool IsTagIdRequired { get; set; }
        public bool IsVariableVolumeGas { get; set; }
        public ItemType ItemType { get; set; }
        /// <summary>
        /// LineNumber is a string, so comparing or sorting it is textual: "10" sorts before "9".
        /// </summary>
        public string LineNumber { get; set; }
        public string Location { get; set; }
        public string Part { get; set; }
        public bool PrintShipReturns { get; set; }
        public decimal Quantity { get; set; }
        public RentalInformationResponse[] RentalAssetNumbers { get; set; }
        public string Supplier { get; set; }
        /// <summary>
        /// UnitOfMeasure holds one string while UnitsOfMeasure is an array of UnitOfMeasure
        /// objects; nothing here keeps the two in step.
        /// </summary>
        public string UnitOfMeasure { get; set; }
        public UnitOfMeasure[] UnitsOfMeasure { get; set; }
        public decimal Volume { get; set; }

        #endregion
    }
}
