/*
 * Converts an integer to a PickupReasonConfig member, and uses NotApplicable when no member has
 * that value.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.BusinessLogic
{
    public class PickupReasonConfigTranslator : EnumTranslator<PickupReasonConfig>
    {
        public PickupReasonConfig Translate(int valueToTranslate)
        {
            return base.Translate(valueToTranslate, PickupReasonConfig.NotApplicable);
        }
    }
}
