/*
 * Gives BaseEnumConverter what it needs for TruckLoadUnloadHardgoodsType: a default value of 0 and
 * a cast from an integer to the enum. The cast does not check that the value is defined.
 */
using IxreVio.MobileCore.Core;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class TruckLoadUnloadHardgoodsTypeConverter : BaseEnumConverter<TruckLoadUnloadHardgoodsType>
    {
        protected override int DefaultValue { get { return 0; } }

        protected override object Cast(int data)
        {
            return ((TruckLoadUnloadHardgoodsType)data);
        }
    }
}
