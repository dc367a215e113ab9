/*
 * Converts between PickingTicketPriceType and its integer code with explicit cases rather than the
 * inherited table lookup. Unit is 1 and Extended is 2.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.BusinessLogic
{
    public class PickingTicketPriceTypeTranslator : EnumTranslator<PickingTicketPriceType>
    {
        public int Translate(PickingTicketPriceType valueToTranslate)
        {
            switch (valueToTranslate)
            {
                case PickingTicketPriceType.Unit:
                    return 1;
                case PickingTicketPriceType.Extended:
                    return 2;
                default:
                    // Any other member, including None, is written as 0.
                    return 0;
            }

        }

        public PickingTicketPriceType Translate(int? valueToTranslate)
        {
            // A missing code means Extended. A code other than 1 or 2, such as 0 or 5, becomes
            // None.
            PickingTicketPriceType priceType = PickingTicketPriceType.Extended;
            if (valueToTranslate != null)
            {
                priceType = valueToTranslate == 2 ? PickingTicketPriceType.Extended : valueToTranslate == 1 ? PickingTicketPriceType.Unit : PickingTicketPriceType.None;
            }
            return priceType;
        }
    }
}
