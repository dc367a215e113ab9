using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// Enum containing the list of the different visuals used for the advanced picker on cylinder search.
    /// </summary>
    public enum CylinderSearchModeType
    {
        /// <summary>
        /// Shows TAG ID as the value for searching
        /// </summary>
        [Description("TAG ID")]
        TagId,

        /// <summary>
        /// Shows SERIAL as the value for searching
        /// </summary>
        [Description("SERIAL")]
        MfgSerialNumber
    }
}
