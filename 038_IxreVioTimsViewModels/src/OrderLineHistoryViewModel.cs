/*
 * Formats one order-history line for display, turning nullable amounts, quantities, dates and
 * cylinder counts into ready-to-bind strings. It holds no state beyond the wrapped line and an
 * ItemType that its creator assigns.
 */
using System;

using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class OrderLineHistoryViewModel : BaseViewModel
    {
        public OrderLineHistoryViewModel(OrderLineHistory orderLineHistory)
        {
            OrderLineHistory = orderLineHistory;
        }

        /// <summary>
        /// A missing amount shows as zero in the current culture's currency format, not as an empty
        /// string.
        /// </summary>
        public string CustomerPortion => OrderLineHistory.CustomerPortion == null
            ? string.Format("{0:C}", 0)
            : string.Format("{0:C}", OrderLineHistory.CustomerPortion.Value);

        public string ExtendedActualPrice => OrderLineHistory.ExtendedActualPrice == null
            ? string.Format("{0:C}", 0)
            : string.Format("{0:C}", OrderLineHistory.ExtendedActualPrice.Value);

        /// <summary>
        /// The quantity is already a string from ToString with DecimalsInQuantity, so {0:N} has no
        /// effect on it. In the next property, only the price gets {1:C} formatting.
        /// </summary>
        public string FormattedQuantityShipped => string.Format("Qty: {0:N}",
            OrderLineHistory.QuantityShipped.ToString(OrderLineHistory.DecimalsInQuantity));

        public string FormattedQuantityShippedWithUnitPrice => string.Format("Qty: {0:N} @ {1:C}",
            OrderLineHistory.QuantityShipped.ToString(OrderLineHistory.DecimalsInQuantity), OrderLineHistory.Price);

        public string FormattedShipsAndReturns
        {
            get
            {
                // Blank only when both counts are zero. If either is nonzero both are shown, so 3
                // ships and 0 returns reads Ships: 3    Returns: 0.
                if (OrderLineHistory.CylinderShips == 0 && OrderLineHistory.CylinderReturns == 0)
                {
                    return string.Empty;
                }

                return string.Format("Ships: {0}    Returns: {1}", OrderLineHistory.CylinderShips,
                    OrderLineHistory.CylinderReturns);
            }
        }

        public string FormattedVolume
        {
            get
            {
                if (OrderLineHistory.Volume == decimal.Zero)
                {
                    return string.Empty;
                }

                return "Volume: " + OrderLineHistory.Volume
                    .ToStringUsingDecimalPlaces(OrderLineHistory.DecimalsInVolume);
            }
        }

        public string InvoiceDate => OrderLineHistory.InvoiceDate == null
            ? "No invoice date"
            : OrderLineHistory.InvoiceDate.Value.ToString("d");

        /// <summary>
        /// Lines without an invoice date map to DateTime's default value, the earliest possible
        /// date, and sorting by this property sees that value.
        /// </summary>
        public DateTime InvoiceDateTime => OrderLineHistory.InvoiceDate == null
            ? new DateTime()
            : OrderLineHistory.InvoiceDate.Value;

        public string InvoiceNumber => OrderLineHistory.InvoiceNumber;
        public bool IsCreditMemo => OrderLineHistory.IsCreditMemoLine();
        public bool IsGasItem => ItemType == ItemType.Gas;

        /// <summary>
        /// Not derived from the line: it holds whatever the creator assigns, as
        /// OrderHistoryViewModel does, and IsGasItem reads it.
        /// </summary>
        public ItemType ItemType { get; set; }

        public OrderLineHistory OrderLineHistory { get; set; }

        public string PurchaseOrderNumber => string.IsNullOrEmpty(OrderLineHistory.PurchaseOrderNumber.NullTrim())
            ? string.Empty
            : string.Format("Purchase order {0}", OrderLineHistory.PurchaseOrderNumber.NullTrim());

        public string QuantityShipped => OrderLineHistory.QuantityShipped.ToString(OrderLineHistory.DecimalsInQuantity);
    }
}
