/*
 * Shows the serial numbers of a serial tracked hardgood order line on one row. It follows them
 * with a red warning row when required serial numbers for shipping are missing. Both rows are
 * appended to ContentGrid and start one column further right for component lines.
 */
using System.Linq;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class OrderLineListItemHardgoodSerial : OrderLineListItemHardgood
    {
        public OrderLineListItemHardgoodSerial(IOrderLineViewModel viewModel)
            : base(viewModel)
        {
        }

        public override void AddOrderQuantityTrackingInfo()
        {
            // -----------------------------------------------------------------
            // Serialized Item
            // -----------------------------------------------------------------
            if (ViewModel.TrackingInformationViewModels != null && ViewModel.TrackingInformationViewModels.Any())
            {
                ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Plural caption when more than one serial is listed.
                var serialText = ViewModel.TrackingInformationViewModels.Count > 1 ? "Serial #s: " : "Serial #: ";

                // Component lines start at column 2 and span two fewer columns, so in both cases
                // the label ends at the last ContentGrid column.
                ContentGrid.AddChild(new Label
                {
                    VerticalOptions = LayoutOptions.Start,
                    Style = AppStyles.Size14TextStyle,
                    Text = serialText + string.Join("   ", ViewModel.TrackingInformationViewModels.Select(info => info.PrimaryIdentifier)),
                    FontAttributes = FontAttributes.Italic
                }, rowIndex: ContentGrid.RowDefinitions.Count - 1,
                   columnIndex: ViewModel.IsComponent ? 2 : 1,
                   columnSpan: ViewModel.IsComponent ? ContentGrid.ColumnDefinitions.Count - 2 : ContentGrid.ColumnDefinitions.Count - 1);
            }

            // -----------------------------------------------------------------
            // Missing Required Serial Numbers Warning
            // -----------------------------------------------------------------
            if (ViewModel.IsTrackingInfoRequired(ShipOrReturn.Ship) && ViewModel.IsMissingTrackingInformation(ShipOrReturn.Ship))
            {
                // Evaluated whether or not serials were listed, so the warning can appear under a
                // partial list or on its own; only the Ship direction is checked.
                ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                ContentGrid.AddChild(new Label
                {
                    VerticalOptions = LayoutOptions.Start,
                    Style = AppStyles.Size14TextStyle,
                    Text = $"Missing required serial numbers",
                    FontAttributes = FontAttributes.Italic,
                    TextColor = AppColors.Red
                }, rowIndex: ContentGrid.RowDefinitions.Count - 1,
                   columnIndex: ViewModel.IsComponent ? 2 : 1,
                   columnSpan: ViewModel.IsComponent ? ContentGrid.ColumnDefinitions.Count - 2 : ContentGrid.ColumnDefinitions.Count - 1);
            }
        }
    }
}
