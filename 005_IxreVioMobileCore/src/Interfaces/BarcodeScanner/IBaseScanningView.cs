/*
 * A scanning view holds the current Barcode and a settable scanning flag, and returns a key
 * string.
 */
using IxreVio.MobileCore.Models.BarcodeScanner;

namespace IxreVio.MobileCore.Interfaces.BarcodeScanner
{
    public interface IBaseScanningView
    {
        Barcode Barcode { get; set; }

        bool IsScanning { get; set; }

        string ScanditKey();
    }
}
