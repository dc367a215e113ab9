using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// Reads MobileEndpointType from integers, using Default (0) as the default.
    /// </summary>
    public class MobileEndpointTypeConverter : BaseEnumConverter<MobileEndpointType>
    {
        protected override int DefaultValue { get { return 0; } }

        protected override object Cast(int data)
        {
            return (MobileEndpointType)data;
        }
    }
}
