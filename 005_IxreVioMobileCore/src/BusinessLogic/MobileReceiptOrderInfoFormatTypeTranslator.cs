/*
 * Turns a stored integer into a MobileReceiptOrderInfoFormatType, and gives DefaultMobileFormat
 * whenever the number matches no member.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.BusinessLogic
{
    public class MobileReceiptOrderInfoFormatTypeTranslator : EnumTranslator<MobileReceiptOrderInfoFormatType>
    {
        public MobileReceiptOrderInfoFormatType Translate(int valueToTranslate)
        {
            return base.Translate(valueToTranslate, MobileReceiptOrderInfoFormatType.DefaultMobileFormat);
        }
    }
}
