/*
 * Small derived properties of an order line: which decimals setting applies to volume, whether it
 * is a bulk gas line, whether it is deleted, and its display sort key.
 */
using IxreVio.MobileCore.Models.Order;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models.Extensions
{
    public static class OrderLineExtensions
    {
        public static int GetDecimalsInVolume(this BaseOrderLine orderLine)
        {
            return orderLine.IsVolumeInQuantity ? orderLine.DecimalsInQuantity : orderLine.DecimalsInVolume;
        }

        public static bool IsBulkGasLine(this BaseOrderLine orderLine)
        {
            return orderLine.BulkGasType.HasValue && orderLine.BulkGasInstallation != null;
        }

        public static bool IsCurrent(this BaseOrderLine orderLine)
        {
            return orderLine.OrderLineState != ObjectStateType.Deleted;
        }

        public static int ToOrderLineSortDirection(this BaseOrderLine orderLine)
        {
            // Same mapping as ItemTypeToOrderLineSortDirection; a gas line counts as bulk only
            // when it has both a BulkGasType and a BulkGasInstallation.
            var result = 0;
            switch (orderLine.ItemType)
            {
                case ItemType.Gas:
                    result = orderLine.IsBulkGasLine() ? 1 : 2;
                    break;
                case ItemType.Rental:
                    result = 3;
                    break;
            }
            return result;
        }
    }
}
