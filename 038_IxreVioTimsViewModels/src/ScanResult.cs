/*
 * Holds a barcode scan's type, a success flag and its untyped result.
 */
namespace IxreVio.Tims.ViewModels
{
    public class ScanResult
    {
        public BarcodeScanType BarcodeScanType { get; set; }
        public bool IsSuccess { get; set; }
        public object Result { get; set; }
    }
}
