/*
 * Shows the shared scanning view on Android using a Scandit BarcodePicker as the native control.
 * When an element attaches, OnElementChanged skips setup on emulator-like build fingerprints or
 * when an external scanner is used, then requests camera permission, sets the license key, builds
 * the picker and subscribes to the element's property changes. _InitializePicker configures the
 * symbologies and the scan area for the selected scanner type. DidScan writes the first newly
 * recognized code back to the element and pauses scanning. Later IsScanning changes start or pause
 * the picker, and ScannerType changes rebuild it, but only after setup has succeeded.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using IxreVio.MobileCore.BarcodeScanner.Droid;
using IxreVio.MobileCore.Interfaces.Permission;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.BarcodeScanner;
using IxreVio.MobileCore.Models.Enums;
using ScanditBarcodePicker.Android;
using ScanditBarcodePicker.Android.Recognition;
using Xamarin.Forms.Platform.Android;
using Barcode = ScanditBarcodePicker.Android.Recognition.Barcode;

[assembly: Xamarin.Forms.ExportRenderer(typeof(IxreVio.MobileCore.BarcodeScanner.BaseScanningView), typeof(AndroidScanningViewRenderer))]

namespace IxreVio.MobileCore.BarcodeScanner.Droid
{
    public class AndroidScanningViewRenderer : ViewRenderer<BaseScanningView, BarcodePicker>, IOnScanListener
    {
        #region Private Properties

        /// <summary>
        /// The Scandit Barcode Picker
        /// </summary>
        private BarcodePicker mPicker;

        /// <summary>
        /// Flag, set when check if the build is being performed on an emulator
        /// </summary>
        private bool mIsCorrectBuildFingerprint;
        /// <summary>
        /// Resolved on the first read of PermissionCoordinator, so no lookup happens for elements
        /// that return before the permission check.
        /// </summary>
        private readonly LazyDependency<IPermissionCoordinator> mPermissionCoordinator
            = new LazyDependency<IPermissionCoordinator>();
        protected IPermissionCoordinator PermissionCoordinator => mPermissionCoordinator.Value;

        #endregion

        #region Constructor

        public AndroidScanningViewRenderer(Context context) : base(context)
        {
        }

        #endregion

        #region IOnScanListener Implementation

        /// <summary>
        /// Setting IsScanning to false first raises PropertyChanged when it was true, so the
        /// handler also pauses the picker. If no new code is present, Barcode stays unchanged but
        /// scanning still pauses.
        /// </summary>
        public void DidScan(IScanSession p0)
        {
            // Pause the view from scanning
            Element.IsScanning = false;
            // Get barcode
            var result = p0.NewlyRecognizedCodes.FirstOrDefault();
            // If valid, store the results
            if (result != null)
                Element.Barcode = new IxreVio.MobileCore.Models.BarcodeScanner.Barcode(result.Data, ScanType.Successful, result.SymbologyName);
            p0.PauseScanning();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Initalizes the symbology
        /// </summary>
        private static void _InitalizeSymbologies(ScanSettings settings)
        {
            // Enable the available symbologies for our barcode scanner
            settings.SetSymbologyEnabled(Barcode.SymbologyAztec, true);
            settings.SetSymbologyEnabled(Barcode.SymbologyCodabar, true);
            settings.SetSymbologyEnabled(Barcode.SymbologyCode39, true);
            settings.SetSymbologyEnabled(Barcode.SymbologyCode93, true);
            settings.SetSymbologyEnabled(Barcode.SymbologyCode128, true);
            settings.SetSymbologyEnabled(Barcode.SymbologyEan13, true);
            settings.SetSymbologyEnabled(Barcode.SymbologyGs1Databar, true);
            settings.SetSymbologyEnabled(Barcode.SymbologyInterleaved2Of5, true);
            settings.SetSymbologyEnabled(Barcode.SymbologyPdf417, true);
            settings.SetSymbologyEnabled(Barcode.SymbologyEan8, true);
            settings.SetSymbologyEnabled(Barcode.SymbologyUpce, true);

            // Filled so that index c holds c + 1: symbologyCounts[0] is 1 and symbologyCounts[35]
            // is 36, giving every length from 1 to 36 symbols.
            var symbologyCounts = new short[36];

            { // Determine symbol counts of more complex barcode types that we also want to scan
                short i = 1;
                for (var c = 0; c < 36; c++)
                {
                    symbologyCounts[c] = i;
                    i += 1;
                }
            }


            // The 1–36 length range goes only to the six variable-length symbologies. Aztec,
            // EAN-13, EAN-8, UPC-E and PDF417 keep their default settings.
            settings.GetSymbologySettings(Barcode.SymbologyCodabar).SetActiveSymbolCounts(symbologyCounts);
            settings.GetSymbologySettings(Barcode.SymbologyCode39).SetActiveSymbolCounts(symbologyCounts);
            settings.GetSymbologySettings(Barcode.SymbologyCode93).SetActiveSymbolCounts(symbologyCounts);
            settings.GetSymbologySettings(Barcode.SymbologyCode128).SetActiveSymbolCounts(symbologyCounts);
            settings.GetSymbologySettings(Barcode.SymbologyGs1Databar).SetActiveSymbolCounts(symbologyCounts);
            settings.GetSymbologySettings(Barcode.SymbologyInterleaved2Of5).SetActiveSymbolCounts(symbologyCounts);
        }

        /// <summary>
        /// Initializes the barcode picker
        /// </summary>
        private async void _InitializePicker()
        {
            // Determine UDID based on device information
            var mDeviceInfo = Element.DeviceInfo;
            // Create a scan settings object
            var settings = ScanSettings.Create();
            // Setup the settings object
            _InitalizeSymbologies(settings);
            // Deviceinformation text that identifies the user of Scandit
            settings.DeviceName = "UDID:" + mDeviceInfo.UniqueIdentifier + " NAME:" + mDeviceInfo.DeviceName;

            // Only these three scanner types create a picker. For any other value, mPicker keeps
            // whatever it held before.
            if (Element.ScannerType == BarcodeScannerType.Laser)
            {
                settings.RestrictedAreaScanningEnabled = true;
                // Restricts decoding to a thin band of 0.05 around the hot spot, giving a
                // laser-like line.
                settings.ScanningHotSpotHeight = 0.05f;
                // Create the nativecontrol
                mPicker = new BarcodePicker(Context, settings);
                // Use this gui style as it draws the scanline to it's maximum width once a barcode has beed decoded.
                mPicker.OverlayView.SetGuiStyle(1);
                // The listener is attached before StartScanning so that DidScan receives the first
                // recognitions.
                mPicker.SetOnScanListener(this);
                // On a rebuild after a ScannerType change, this replaces the previous picker as
                // the native control.
                SetNativeControl(mPicker);
                mPicker.StartScanning(true);
            }
            else if (Element.ScannerType == BarcodeScannerType.Industrial1D)
            {
                settings.RestrictedAreaScanningEnabled = true;
                // Area indices 0 and 1 get the same band, 5%–95% across and 45%–55% down in
                // relative coordinates, so the result is the same whichever area the picker uses.
                settings.SetActiveScanningArea(1, new RectF(0.05f, 0.45f, 0.95f, 0.55f));
                settings.SetActiveScanningArea(0, new RectF(0.05f, 0.45f, 0.95f, 0.55f));
                settings.SetScanningHotSpot(0.5f, 0.5f);
                // Create the nativecontrol
                mPicker = new BarcodePicker(Context, settings);
                // The viewfinder is drawn 90% wide and 20% tall for both dimension pairs, roughly
                // framing the active band.
                mPicker.OverlayView.SetViewfinderDimension(0.9f, 0.2f, 0.9f, 0.2f);
                mPicker.SetOnScanListener(this);
                SetNativeControl(mPicker);
                mPicker.StartScanning(true);
            }
            else if (Element.ScannerType == BarcodeScannerType.Retail1D)
            {
                // With no restriction, the whole camera image is searched, with no hot spot or
                // area settings.
                settings.RestrictedAreaScanningEnabled = false;
                // Create the nativecontrol
                mPicker = new BarcodePicker(Context, settings);
                mPicker.SetOnScanListener(this);
                SetNativeControl(mPicker);
                mPicker.StartScanning(true);
            }
        }

        private void _ScanningViewOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // The property names come from the bindable property definitions, so the comparison
            // stays correct if those names change.
            if (propertyChangedEventArgs.PropertyName == BaseScanningView.IsScanningProperty.PropertyName)
            {
                if (Element.IsScanning)
                    mPicker.StartScanning();
                else
                    mPicker.PauseScanning();
            }
            else if (propertyChangedEventArgs.PropertyName == BaseScanningView.ScannerTypeProperty.PropertyName)
            {
                // A rebuild happens only when OnElementChanged finished setup, so emulators,
                // external scanners and denied permission never create a picker here.
                if (mIsCorrectBuildFingerprint)
                    _InitializePicker();
            }
        }

        #endregion

        /// <summary>
        /// Unsubscribing keeps the element from calling back into a disposed renderer and its
        /// picker.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (Element != null)
                Element.PropertyChanged -= _ScanningViewOnPropertyChanged;
            base.Dispose(disposing);
        }

        protected override async void OnElementChanged(ElementChangedEventArgs<BaseScanningView> eventArgs)
        {
            base.OnElementChanged(eventArgs);

            if (eventArgs.OldElement != null)
                eventArgs.OldElement.PropertyChanged -= _ScanningViewOnPropertyChanged;

            // Reset before any early return, so an element that fails the checks cannot inherit a
            // previous element's successful setup.
            mIsCorrectBuildFingerprint = false;
            if (eventArgs.NewElement == null)
                return;
            // Fingerprints containing these substrings are treated as emulators. In that case, or
            // when an external scanner is used, no native control is created.
            if (Build.Fingerprint.Contains("vbox") || Build.Fingerprint.Contains("vsemu") || Build.Fingerprint.Contains("generic") || Element.UsingExternalScanner)
                return;
            // Because this method is async void, the rest of setup runs after the permission
            // result arrives. A denial leaves the flag false and no picker.
            if (!await PermissionCoordinator.CheckPermissionAndRequest(Permissions.Camera))
                return;

            mIsCorrectBuildFingerprint = true;
            //SETUP KEY
            ScanditLicense.AppKey = Element.ScanditKey();
            _InitializePicker();
            // Subscribing only after the picker exists means IsScanning changes never reach the
            // handler before mPicker is set.
            Element.PropertyChanged += _ScanningViewOnPropertyChanged;
        }
    }
}
