namespace IxreVio.MobileCore.UserInterface.Views
{
    using Xamarin.Forms;

    /// <summary>
    /// View to handle scanning of a document
    /// </summary>
    public class DocumentScanningView : View
    {
        /// <summary>
        /// Backed Xamarin BindableProperty for the document image
        /// </summary>
        public static readonly BindableProperty DocumentImageProperty = BindableProperty.Create(
            nameof(DocumentImage),
            typeof(byte[]),
            typeof(DocumentScanningView),
            null,
            BindingMode.OneWayToSource);

        /// <summary>
        /// Backed Xamarin BindableProperty for the IsScanning property
        /// </summary>
        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(
            nameof(IsScanning),
            typeof(bool),
            typeof(DocumentScanningView),
            false,
            BindingMode.OneWay);

        /// <summary>
        /// Gets and sets the document image
        /// </summary>
        public byte[] DocumentImage
        {
            // Null until the scanner supplies a document, since the default value is null. The
            // default binding mode is OneWayToSource, so a page binding without an explicit mode
            // receives values set here rather than pushing its own.
            get => (byte[])GetValue(DocumentImageProperty);
            set => SetValue(DocumentImageProperty, value);
        }

        /// <summary>
        /// Gets and sets whether or not the scanner is scanning a document
        /// </summary>
        public bool IsScanning
        {
            // The default binding mode is OneWay, so the page drives this value and changes made
            // here do not flow back to the source.
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }
    }
}
