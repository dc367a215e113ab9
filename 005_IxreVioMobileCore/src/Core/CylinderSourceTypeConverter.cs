namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// Reads CylinderSourceType from integers, using None (0) as the default.
    /// </summary>
    public class CylinderSourceTypeConverter : BaseEnumConverter<CylinderSourceType>
    {
        protected override int DefaultValue { get { return 0; } }

        protected override object Cast(int data)
        {
            return (CylinderSourceType)data;
        }
    }
}
