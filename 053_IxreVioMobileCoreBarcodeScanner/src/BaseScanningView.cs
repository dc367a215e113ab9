using IxreVio.MobileCore.Interfaces.BarcodeScanner;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.BarcodeScanner;
using Xamarin.Forms;

namespace IxreVio.MobileCore.BarcodeScanner
{
    /// <summary>
    /// The camera scanning view: the platform renderer runs the barcode picker while IsScanning is true and
    /// sets Barcode for each code read; the app's view supplies the picker's licence key.
    /// </summary>
    public abstract class BaseScanningView : View, IBaseScanningView
    {
        #region Bindable Properties

        /// <summary>
        /// Flows to the page's view model, which searches each barcode set.
        /// </summary>
        public static readonly BindableProperty BarcodeProperty = BindableProperty.Create(
            nameof(Barcode), typeof(Barcode), typeof(BaseScanningView), null, BindingMode.OneWayToSource);

        /// <summary>
        /// Two-way, so the pause the renderer sets after a scan reaches the view model.
        /// </summary>
        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(
            nameof(IsScanning), typeof(bool), typeof(BaseScanningView), false, BindingMode.TwoWay);

        public static readonly BindableProperty ScannerTypeProperty = BindableProperty.Create(
            nameof(ScannerType), typeof(BarcodeScannerType), typeof(BaseScanningView), BarcodeScannerType.Laser);

        #endregion

        #region Private Members

        private readonly LazyDependency<IDeviceInfo> mDeviceInfo = new LazyDependency<IDeviceInfo>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        #endregion

        #region Public Properties

        public Barcode Barcode
        {
            get => (Barcode)GetValue(BarcodeProperty);
            set => SetValue(BarcodeProperty, value);
        }

        public IDeviceInfo DeviceInfo => mDeviceInfo.Value;

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }

        public BarcodeScannerType ScannerType
        {
            get => (BarcodeScannerType)GetValue(ScannerTypeProperty);
            set => SetValue(ScannerTypeProperty, value);
        }

        /// <summary>
        /// A Bluetooth scanner is in use, so the camera is not.
        /// </summary>
        public bool UsingExternalScanner => mLocalSettings.Value.UseBluetoothScanner;

        #endregion

        #region Public Methods

        public abstract string ScanditKey();

        #endregion
    }
}
