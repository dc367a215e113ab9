using IxreVio.MobileCore.BarcodeScanner;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// The app's camera scanning view. The barcode picker's licence key is the one configured in
    /// the device's settings store under "ScanditKey"; there is no built-in key, so without one the
    /// key is empty.
    /// </summary>
    public class ScanningView : BaseScanningView
    {
        public override string ScanditKey()
        {
            return MobileCore.Settings.Settings.Instance.GetValueOrDefault(nameof(ScanditKey), string.Empty);
        }
    }
}
