using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Reads MerchantType from integers, using 0 as the default.
    /// </summary>
    public class MerchantTypeConverter : BaseEnumConverter<MerchantType>
    {
        protected override int DefaultValue { get { return 0; } }

        protected override object Cast(int data)
        {
            return (MerchantType)data;
        }
    }
}
