/*
 * Outcomes of a scan: successful, switched to manual search, or canceled.
 */
namespace IxreVio.MobileCore.Models.BarcodeScanner
{
    public enum ScanType
    {
        Successful = 0,
        ManualSearch,
        Canceled
    }
}
