/*
 * Shows the lot numbers of a lot tracked hardgood order line on one row, each with its total
 * quantity. It adds a red warning row when required lot numbers for shipping are missing. Entries
 * that share a lot number are merged and their quantities summed before display.
 */
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class OrderLineListItemHardgoodLotTracked : OrderLineListItemHardgood
    {
        public OrderLineListItemHardgoodLotTracked(IOrderLineViewModel viewModel)
            : base(viewModel)
        {
        }

        public override void AddOrderQuantityTrackingInfo()
        {
            if (ViewModel.TrackingInformationViewModels.HasData())
            {
                // Rows are appended to the end of ContentGrid, and each label is placed in the row
                // just added.
                ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // The singular or plural caption is chosen by the number of entries, counted
                // before entries with the same lot are merged.
                var lotOrMfgLotText = ViewModel.TrackingInformationViewModels.Count > 1 ? "Lot #s: " : "Lot #: ";

                var lotNumberToQuantity = new Dictionary<string, decimal>();

                foreach (var info in ViewModel.TrackingInformationViewModels)
                {
                    // SecondaryIdentifier is the key when the configuration enables manufacturer
                    // lot tracking, otherwise PrimaryIdentifier; either one passes through
                    // NullTrim before it is used as a key.
                    var lotNumber = StaticConfiguration.Order.UseMfgLotNumberTracking
                        ? info.SecondaryIdentifier.NullTrim()
                        : info.PrimaryIdentifier.NullTrim();

                    // Each entry's Quantity is converted with ToDecimal(0) and added to the total
                    // for its lot.
                    if (lotNumberToQuantity.ContainsKey(lotNumber))
                    {
                        lotNumberToQuantity[lotNumber] += info.Quantity.ToDecimal(0);
                    }
                    else
                    {
                        lotNumberToQuantity.Add(lotNumber, info.Quantity.ToDecimal(0));
                    }
                }

                // Example: entries A with 2, A with 3 and B with 1 give "Lot #s: A (5)   B (1)",
                // with totals shown with no decimal places and lots separated by three spaces.
                ContentGrid.AddChild(new Label
                {
                    VerticalOptions = LayoutOptions.Start,
                    Style = AppStyles.Size14TextStyle,
                    Text = lotOrMfgLotText + string.Join("   ", lotNumberToQuantity.Select(info => info.Key + " (" + info.Value.ToStringUsingDecimalPlaces(0) + ")")),
                    FontAttributes = FontAttributes.Italic
                }, rowIndex: ContentGrid.RowDefinitions.Count - 1,
                   columnIndex: ViewModel.IsComponent ? 2 : 1,
                   columnSpan: ViewModel.IsComponent ? ContentGrid.ColumnDefinitions.Count - 2 : ContentGrid.ColumnDefinitions.Count - 1);
            }

            // -----------------------------------------------------------------
            // Missing Required Lot Numbers Warning
            // -----------------------------------------------------------------
            if (ViewModel.IsTrackingInfoRequired(ShipOrReturn.Ship) && ViewModel.IsMissingTrackingInformation(ShipOrReturn.Ship))
            {
                // Evaluated whether or not lots were listed, so the warning can appear under a
                // partial list or on its own; only the Ship direction is checked.
                ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Component lines start at column 2 and span two fewer columns, so in both cases
                // the label ends at the last ContentGrid column.
                ContentGrid.AddChild(new Label
                {
                    VerticalOptions = LayoutOptions.Start,
                    Style = AppStyles.Size14TextStyle,
                    Text = $"Missing required lot numbers",
                    FontAttributes = FontAttributes.Italic,
                    TextColor = AppColors.Red
                }, rowIndex: ContentGrid.RowDefinitions.Count - 1,
                   columnIndex: ViewModel.IsComponent ? 2 : 1,
                   columnSpan: ViewModel.IsComponent ? ContentGrid.ColumnDefinitions.Count - 2 : ContentGrid.ColumnDefinitions.Count - 1);
            }
        }
    }
}
