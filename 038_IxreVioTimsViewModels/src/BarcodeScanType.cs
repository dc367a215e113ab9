/*
 * Names what a scan is being asked to capture, with prompt text for each member except
 * SerialNumber, which has no Description attribute.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.ViewModels
{
    public enum BarcodeScanType
    {
        [Description("Scan Lot Number")]
        LotNumber = 0,
        SerialNumber = 1,
        [Description("Scan New Tag ID")]
        NewTagId = 2,
        [Description("Scan MFG Serial Number")]
        MfgSerialNumber = 3,
        [Description("Scan Item")]
        Item = 4,
        /// <summary>
        /// Shares its prompt text with LotNumber, so only the value tells the two apart.
        /// </summary>
        [Description("Scan Lot Number")]
        GasLotNumber = 5,
        [Description("Scan Bin Location")]
        BinLocation = 6
    }
}
