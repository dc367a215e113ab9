/*
 * Printer resolution data. GetDots converts millimetres to dots, so 10 mm at 8 dots per millimetre
 * gives 80.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class PrinterInfo
    {
        #region Property Definitions
        public int DotsPerMillmeter { get; set; }
        public int LabelDotsPerRow { get; set; }
        #endregion

        #region Methods
        public int GetDots(int mm)
        {
            return mm * DotsPerMillmeter;
        }
        #endregion
    }
}
