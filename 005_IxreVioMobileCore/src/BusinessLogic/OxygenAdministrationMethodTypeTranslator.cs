/*
 * Converts an integer to an OxygenAdministrationMethodType member, and gives None when the number
 * matches no member value.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.BusinessLogic
{
    public class OxygenAdministrationMethodTypeTranslator : EnumTranslator<OxygenAdministrationMethodType>
    {
        public OxygenAdministrationMethodType Translate(int valueToTranslate)
        {
            return base.Translate(valueToTranslate, OxygenAdministrationMethodType.None);
        }
    }
}
