using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// Reads CylinderStatusType from integers, using Bogus (0) as the default.
    /// </summary>
    public class CylinderStatusTypeConverter : BaseEnumConverter<CylinderStatusType>
    {
        protected override int DefaultValue { get { return 0; } }

        protected override object Cast(int data)
        {
            return (CylinderStatusType)data;
        }
    }
}
