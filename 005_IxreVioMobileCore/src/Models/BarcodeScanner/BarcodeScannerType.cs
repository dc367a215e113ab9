/*
 * Kinds of barcode scanner hardware: laser, industrial 1D, or retail 1D.
 */
namespace IxreVio.MobileCore.Models.BarcodeScanner
{
    public enum BarcodeScannerType
    {
        Laser = 0,
        Industrial1D,
        Retail1D
    }
}
