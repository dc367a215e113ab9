/*
 * Defines the list rows for inventory scans: one base cell builds the whole layout, and three
 * subclasses pick only the state colour and which ScanViewModel text sits under the barcode. A
 * matched scan is green with its description; a scan still matching is blue and one not matched is
 * red, both with the match type.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// Row of an inventory scan (a ScanViewModel), laid out as the order line scan cells: a side bar
    /// in the state's colour, the barcode, and under it what the scan found or why it didn't match.
    /// </summary>
    public abstract class ScanViewCellBase : ViewCell
    {
        protected ScanViewCellBase(Color stateColor, string detailPath)
        {
            // NoWrap keeps a long barcode on one line instead of wrapping it.
            var barcodeLabel = new Label { VerticalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.NoWrap };
            barcodeLabel.SetBinding(Label.TextProperty, nameof(ScanViewModel.Barcode));

            var detailLabel = new Label { Style = AppStyles.Size16TextStyle, FontAttributes = FontAttributes.Italic, TextColor = stateColor };
            // detailPath is a property name on ScanViewModel, which is why the subclasses pass it
            // with nameof.
            detailLabel.SetBinding(Label.TextProperty, detailPath);

            var rowGrid = new ListViewGrid { RowDefinitions = { FormsExtension.AutoRow(), FormsExtension.AutoRow() }, Padding = new Thickness(0, 2) };
            // A tap anywhere on the row runs that scan's own ListItemTappedCommand.
            rowGrid.SetBinding(ListViewGrid.ExtendedCommandProperty, nameof(ScanViewModel.ListItemTappedCommand));
            rowGrid.AddChild(barcodeLabel, 0).AddChild(detailLabel, 1);

            var cellGrid = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 1,
                ColumnDefinitions = { new ColumnDefinition { Width = 2 }, new ColumnDefinition { Width = GridLength.Star } },
                RowDefinitions = { FormsExtension.AutoRow(), new RowDefinition { Height = 5 } }
            };
            // The colour bar takes the 2-unit first column beside the barcode rows, and the
            // separator sits in the 5-unit second row across both columns.
            cellGrid.AddChild(new BoxView { BackgroundColor = stateColor }, 0, 0).AddChild(rowGrid, 0, 1).AddChild(new CUListViewSeparator(), 1, 0, 1, 2);
            View = cellGrid;
        }
    }

    public class ScanIsMatchedViewCell : ScanViewCellBase
    {
        public ScanIsMatchedViewCell() : base(AppColors.Green, nameof(ScanViewModel.Description)) { }
    }

    public class ScanIsMatchingViewCell : ScanViewCellBase
    {
        public ScanIsMatchingViewCell() : base(AppColors.BlueTims, nameof(ScanViewModel.MatchType)) { }
    }

    public class ScanIsNotMatchedViewCell : ScanViewCellBase
    {
        public ScanIsNotMatchedViewCell() : base(AppColors.Red, nameof(ScanViewModel.MatchType)) { }
    }
}
