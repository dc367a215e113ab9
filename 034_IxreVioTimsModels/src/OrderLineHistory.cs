/*
 * One past line within an OrderHistory. It holds order and invoice identifiers and dates,
 * quantities ordered and shipped, price, cost, volume and cylinder counts. The Decimals fields are
 * integers stored next to the price, quantity and volume values.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class OrderLineHistory
    {
        public decimal Cost { get; set; }

        /// <summary>
        /// Nullable, unlike Price and Cost, so a missing customer portion stays distinct from zero.
        /// </summary>
        public decimal? CustomerPortion { get; set; }

        public int CylinderReturns { get; set; }

        public int CylinderShips { get; set; }

        public int DecimalsInPrice { get; set; }

        public int DecimalsInQuantity { get; set; }

        public int DecimalsInVolume { get; set; }

        public decimal? ExtendedActualPrice { get; set; }

        /// <summary>
        /// OrderDate and InvoiceDate are both nullable, so a line can carry either, both or
        /// neither.
        /// </summary>
        public DateTime? InvoiceDate { get; set; }

        public string InvoiceNumber { get; set; }

        public DateTime? OrderDate { get; set; }

        public long OrderNumber { get; set; }

        public decimal Price { get; set; }

        public bool PrintShipsReturns { get; set; }

        public string PurchaseOrderNumber { get; set; }

        public decimal QuantityOrdered { get; set; }

        public decimal QuantityShipped { get; set; }

        public int SequenceNumber { get; set; }

        public string TransactionType { get; set; }

        public string UnitOfMeasure { get; set; }

        public decimal Volume { get; set; }

        public int VolumeFlag { get; set; }

    }
}
