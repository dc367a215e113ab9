/*
 * A printer connection's display name and UUID.
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class PrinterConnection
    {
        #region Property Definitions
        public string Name { get; set; }
        public string Uuid { get; set; }
        #endregion
    }
}
