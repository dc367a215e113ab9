/*
 * Order line model on BaseOrderLine: item, pricing, quantity, tax, service date, lot and serial
 * data. The constructor gives each line a new OrderLineId, which CurrentOrder.SaveLineToOrder uses
 * to find the line it replaces. It creates the serial and lot lists empty and sets
 * LineTypeSpecificPrice to an empty string. OrderComments, TaxDetails and UnitsOfMeasure are left
 * null.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Order;

namespace IxreVio.Tims.Models
{



    public class OrderLine : BaseOrderLine
    {
        /// <summary>
        /// Newtonsoft runs this constructor before applying JSON values, so a payload's OrderLineId
        /// and lists replace these defaults. Only lines built locally keep the random id.
        /// </summary>
        public OrderLine()
        {
            OrderLineId = Guid.NewGuid();
            GasSerialNumbers = new List<OrderLineGasSerialNumber>();
            GasSerialNumbersDeleted = new List<OrderLineGasSerialNumber>();
            HardgoodSerialNumbers = new List<OrderLineHardgoodSerialNumber>();
            Lots = new List<OrderLot>();
            // Starts as an empty string, not null, so string operations on a new line do not need
            // a null check.
            LineTypeSpecificPrice = string.Empty;
        }

        public decimal AddedCost { get; set; }

        public bool AdjustQuantities { get; set; }
        public string ApplyLineNumber { get; set; }

        public BackorderType BackorderType { get; set; }

        public decimal? Cost { get; set; }

        public string CreditReason { get; set; }

        public string CylinderRentalGroup { get; set; }

        public int CylindersReturned { get; set; }

        public int CylindersShipped { get; set; }

        public decimal DeliveryCharge { get; set; }

        public string Description { get; set; }

        public string Description1 { get; set; }

        public string Description2 { get; set; }

        public int? DropShipType { get; set; }

        public DateTime? EndDateOfService { get; set; }

        public DateTime? EnteralEndDate { get; set; }

        public DateTime? EnteralStartDate { get; set; }

        public decimal? ExtendedActualDiscount { get; set; }

        public decimal? ExtendedActualPrice { get; set; }

        public decimal? ExtendedDiscount { get; set; }

        public decimal? ExtendedPrice { get; set; }

        /// <summary>
        /// Created empty; gas serials are kept in two separate lists, and nothing here moves
        /// entries between this one and GasSerialNumbersDeleted.
        /// </summary>
        public List<OrderLineGasSerialNumber> GasSerialNumbers { get; set; }

        public List<OrderLineGasSerialNumber> GasSerialNumbersDeleted { get; set; }

        public decimal? GrossMargin { get; set; }

        public List<OrderLineHardgoodSerialNumber> HardgoodSerialNumbers { get; set; }

        public Guid? InventoryLocationId { get; set; }

        public bool IsCustomerOwned { get; set; }

        public bool IsDropShipped { get; set; }

        public bool IsLotTracked { get; set; }

        public bool IsMissingLocationInformation { get; set; }

        public bool IsQuote { get; set; }

        /// <summary>
        /// Item and ItemId are set independently; nothing here keeps ItemId equal to the item's own
        /// id.
        /// </summary>
        public Inventory Item { get; set; }

        public Guid? ItemId { get; set; }

        public decimal ItemPrice { get; set; }

        public string ItemUnitOfMeasure1 { get; set; }

        public string ItemUnitOfMeasure2 { get; set; }

        public decimal ItemUnitOfMeasure2Count { get; set; }

        public string ItemUnitOfMeasure3 { get; set; }

        public decimal ItemUnitOfMeasure3Count { get; set; }

        public string LineTypeSpecificPrice { get; set; }

        /// <summary>
        /// Created empty; each OrderLot records its own quantity and ship-or-return direction.
        /// </summary>
        public List<OrderLot> Lots { get; set; }

        /// <summary>
        /// Overwritten by Order.MobileOrderMode whenever that setter runs while this line is in the
        /// order's list.
        /// </summary>
        public MobileOrderMode MobileOrderMode { get; set; }

        /// <summary>
        /// Unlike Order.OrderComments, this list is not created by the constructor and is null
        /// until assigned.
        /// </summary>
        public List<OrderComment> OrderComments { get; set; }

        public Guid? OrderId { get; set; }

        public decimal OrderLineFlag { get; set; }

        public decimal OrderLineSource { get; set; }
        public int OrderLineStatusType { get; set; }

        public long OrderNumber { get; set; }

        public bool? OverrideOutOfStock { get; set; }

        public decimal? OverridePrice { get; set; }

        public bool? OverrideQuantity { get; set; }

        public string Part { get; set; }

        public string PickupReasonCode { get; set; }

        public PickupReasonConfig PickupReasonType { get; set; }

        public decimal? Price { get; set; }

        public OrderLinePriceSourceType PriceSourceType { get; set; }

        public OrderLinePricingSource PricingSource { get; set; }

        public bool PrintShipsReturns { get; set; }
        /// <summary>
        /// Separate from the quantity names in OrderLineConstants, which map Ship to
        /// QuantityOrdered and Return to QuantityReturned.
        /// </summary>
        public decimal Quantity { get; set; }

        public decimal QuantityAvailable { get; set; }

        public decimal? QuantityCommittedToInventory { get; set; }

        public decimal QuantityOnHand { get; set; }

        public decimal QuantityReturned { get; set; }

        public decimal RetailPrice { get; set; }

        public int SequenceNumber { get; set; }

        public DateTime? StartDateOfService { get; set; }

        /// <summary>
        /// Null until assigned; each entry carries the OrderLineId of the line it belongs to.
        /// </summary>
        public List<OrderLineTaxDetails> TaxDetails { get; set; }

        public string TemporaryRentalNumber { get; set; }

        public decimal TotalTax { get; set; }

        public decimal UnavailableUntil { get; set; }

        public string UnitOfMeasure { get; set; }

        public decimal UnitOfMeasureCount { get; set; }

        /// <summary>
        /// Null until assigned, unlike the serial and lot lists.
        /// </summary>
        public List<UnitOfMeasure> UnitsOfMeasure { get; set; }

        public decimal Volume { get; set; }

        public string VolumeUnitOfMeasure { get; set; }
    }
}
