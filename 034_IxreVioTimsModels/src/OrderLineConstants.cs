/*
 * Maps each ship-or-return direction to the name of the OrderLine quantity property for that
 * direction.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public static class OrderLineConstants
    {
        /// <summary>
        /// nameof gives compile-time names, so renaming either property updates these strings:
        /// Return gives "QuantityReturned" and Ship gives "QuantityOrdered".
        /// </summary>
        public static readonly Dictionary<ShipOrReturn, string> QuantityBindings = new Dictionary<ShipOrReturn, string>
        {
            { ShipOrReturn.Return, nameof(OrderLine.QuantityReturned) },
            { ShipOrReturn.Ship, nameof(OrderLine.QuantityOrdered) }
        };
    }
}
