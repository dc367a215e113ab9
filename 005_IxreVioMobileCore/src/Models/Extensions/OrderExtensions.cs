/*
 * Orders order lines for display and tests an order's payment type. Deleted lines are dropped, and
 * the rest are sorted by item-type sort key, then by line number. Component lines are then moved
 * to sit right after the line they are tied to.
 */
using IxreVio.MobileCore.Models.Order;
using IxreVio.MobileCore.Models.Enums;
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.MobileCore.Models.Extensions
{
    public static class OrderExtensions
    {
        #region ORDER LINE COLLECTIONS
        public static IEnumerable<TOrderLine> GetDisplaySortedOrderLines<TOrderLine>(IEnumerable<TOrderLine> orderLines) where TOrderLine : BaseOrderLine
        {
            var primaryLines = orderLines
                .Where(orderLine => orderLine.IsCurrent())
                .OrderBy(orderLine => orderLine.ToOrderLineSortDirection())
                .ThenBy(orderLine => orderLine.LineNumber)
                .ToList();

            if (primaryLines.Any(orderLine => orderLine.AssemblyType == AssemblyType.Component))
            {
                // Components are taken in descending line number because each is inserted directly
                // after its assembly: components 6 then 5 tied to 4 give 4, 5, 6.
                var components = primaryLines
                    .Where(orderLine => orderLine.AssemblyType == AssemblyType.Component)
                    .OrderByDescending(orderLine => orderLine.LineNumber)
                    .ToArray();

                primaryLines = primaryLines
                    .Where(orderLine => orderLine.AssemblyType != AssemblyType.Component)
                    .ToList(); ;

                foreach (var component in components)
                {
                    var assemblyIndex = primaryLines.FindIndex(orderLine => string.Equals(component.ComponentTieLine
                    .NullTrim(), orderLine.LineNumber.NullTrim()));

                    // A component whose tie line matches no line in the list is left out of the
                    // result.
                    if (assemblyIndex != -1)
                    {
                        primaryLines.Insert(assemblyIndex + 1, component);
                    }
                }
            }
            return primaryLines;
        }
        #endregion ORDER LINE COLLECTIONS

        public static bool IsCreditCardPayment(this BaseOrder baseOrder)
        {
            return baseOrder.PaymentType == PaymentType.CreditCard;
        }
    }
}
