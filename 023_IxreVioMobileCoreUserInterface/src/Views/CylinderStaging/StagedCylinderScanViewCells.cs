using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views.CylinderStaging
{
    /// <summary>
    /// The staged scan cells laid out as StagedCylinderScanIsNotMatchedViewCell: a coloured side
    /// bar, then the scan's identifier in bold with a state icon at the end, a detail line below,
    /// and the list separator. The cells bind to a StagedCylinderScanViewModel.
    /// </summary>
    public abstract class StagedCylinderScanViewCellBase : ViewCell
    {
        protected StagedCylinderScanViewCellBase(Color sideBarColor, string identifierPath, View stateIndicator, string detailPath, Color detailColor)
        {
            var identifierLabel = new Label { Style = AppStyles.Size16BoldTextStyle, VerticalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.TailTruncation };
            identifierLabel.SetBinding(Label.TextProperty, identifierPath);
            var detailLabel = new Label { Style = AppStyles.Size16TextStyle, FontAttributes = FontAttributes.Italic, TextColor = detailColor };
            detailLabel.SetBinding(Label.TextProperty, detailPath);
            stateIndicator.HorizontalOptions = LayoutOptions.End;
            stateIndicator.VerticalOptions = LayoutOptions.Center;
            stateIndicator.HeightRequest = AppStyles.DeviceIconSize20;
            stateIndicator.WidthRequest = AppStyles.DeviceIconSize20;

            var headerGrid = new Grid { ColumnDefinitions = { FormsExtension.AutoColumn(), new ColumnDefinition { Width = GridLength.Star }, FormsExtension.AutoColumn() } }
                .AddChild(identifierLabel, 0, 0)
                .AddChild(stateIndicator, 0, 2);
            var listViewGrid = new ListViewGrid
            {
                RowDefinitions = { new RowDefinition { Height = 2 }, FormsExtension.AutoRow(), FormsExtension.AutoRow(), new RowDefinition { Height = 2 } }
            }
                .AddChild(headerGrid, 1, 0)
                .AddChild(detailLabel, 2, 0);
            listViewGrid.SetBinding(ListViewGrid.ExtendedCommandProperty, "ListItemTappedCommand");

            var itemGrid = new Grid
            {
                RowSpacing = 1,
                ColumnSpacing = 1,
                ColumnDefinitions = { new ColumnDefinition { Width = AppStyles.ListSideBarWidth }, new ColumnDefinition { Width = GridLength.Star } }
            }
                .AddChild(new BoxView { BackgroundColor = sideBarColor }, 0, 0)
                .AddChild(listViewGrid, 0, 1);

            View = new Grid
            {
                RowSpacing = 0,
                RowDefinitions = { FormsExtension.AutoRow(), new RowDefinition { Height = AppStyles.ListSeparatorHeight } }
            }
                .AddChild(itemGrid, 0, 0)
                .AddChild(new CUListViewSeparator(), 1, 0);
        }
    }

    /// <summary>
    /// A matched scan that can be saved: its tag ID, a check mark, and any flag on the cylinder.
    /// </summary>
    public class StagedCylinderScanIsMatchedViewCell : StagedCylinderScanViewCellBase
    {
        public StagedCylinderScanIsMatchedViewCell()
            : base(AppColors.BlueLight, "TagId", new SvgImageAdvanced { SvgFileName = "CheckCircle.svg" }, "ExtendedInformation", AppColors.Gray)
        {
        }
    }

    /// <summary>
    /// A matched scan that cannot be saved: its tag ID, an error mark, and why, in red.
    /// </summary>
    public class StagedCylinderScanIsMatchedErrorViewCell : StagedCylinderScanViewCellBase
    {
        public StagedCylinderScanIsMatchedErrorViewCell()
            : base(AppColors.Red, "TagId", new SvgImageAdvanced { SvgFileName = "ErrorCircle.svg" }, "MatchType", AppColors.Red)
        {
        }
    }

    /// <summary>
    /// A scan still being matched: the scanned barcode with a running activity indicator.
    /// </summary>
    public class StagedCylinderScanIsMatchingViewCell : StagedCylinderScanViewCellBase
    {
        public StagedCylinderScanIsMatchingViewCell()
            : base(AppColors.GrayVeryLight, "Barcode", new ActivityIndicator { IsRunning = true, Color = AppColors.BlueTims }, "MatchType", AppColors.Gray)
        {
        }
    }
}
