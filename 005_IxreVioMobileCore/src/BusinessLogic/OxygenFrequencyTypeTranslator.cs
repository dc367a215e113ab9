/*
 * Converts an integer to an OxygenFrequencyType member, and falls back to None for unmatched
 * numbers.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.BusinessLogic
{
    public class OxygenFrequencyTypeTranslator : EnumTranslator<OxygenFrequencyType>
    {
        public OxygenFrequencyType Translate(int valueToTranslate)
        {
            return base.Translate(valueToTranslate, OxygenFrequencyType.None);
        }
    }
}
