using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// Layout of the scanning pages: navigation bar, counts, the scanner (row 2), the scanned
    /// lines and the buttons. The scanner row takes 40% of the height left to the scanner and the
    /// lines (as on the inventory scanning page) while ShowScanner is set, and only what it holds
    /// otherwise.
    /// </summary>
    public class ScanningGrid : Grid
    {
        public static readonly BindableProperty ShowScannerProperty = BindableProperty.Create(nameof(ShowScanner), typeof(bool), typeof(ScanningGrid), true,
            propertyChanged: (bindable, oldValue, newValue) => ((ScanningGrid)bindable).RowDefinitions[2].Height = (bool)newValue ? mScannerRowHeight : GridLength.Auto);

        private static readonly GridLength mScannerRowHeight = new GridLength(40, GridUnitType.Star);

        public ScanningGrid()
        {
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = mScannerRowHeight },
                new RowDefinition { Height = new GridLength(60, GridUnitType.Star) },
                new RowDefinition { Height = GridLength.Auto }
            };
        }

        public bool ShowScanner
        {
            get => (bool)GetValue(ShowScannerProperty);
            set => SetValue(ShowScannerProperty, value);
        }
    }
}
