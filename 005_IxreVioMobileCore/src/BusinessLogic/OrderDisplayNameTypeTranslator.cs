/*
 * Converts an optional integer to an optional OrderDisplayNameType. A null input stays null, while
 * a number that matches no member becomes CustomerShipTo.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.BusinessLogic
{
    public class OrderDisplayNameTypeTranslator : EnumTranslator<OrderDisplayNameType>
    {
        public OrderDisplayNameType? Translate(int? valueToTranslate)
        {
            OrderDisplayNameType? orderDisplayNameType = null;
            if (valueToTranslate.HasValue)
            {
                orderDisplayNameType = base.Translate(valueToTranslate.Value, OrderDisplayNameType.CustomerShipTo);
            }
            return orderDisplayNameType;
        }
    }
}
