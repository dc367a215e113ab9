/*
 * Converts an integer to a VolumePrintType member, and defaults to AllGases when no member
 * matches.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.BusinessLogic
{
    public class VolumePrintTypeTranslator : EnumTranslator<VolumePrintType>
    {
        public VolumePrintType Translate(int valueToTranslate)
        {
            return base.Translate(valueToTranslate, VolumePrintType.AllGases);
        }
    }
}
