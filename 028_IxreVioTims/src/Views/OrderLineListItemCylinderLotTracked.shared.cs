/*
 * Adds lot-number rows to the cylinder item's tracking hook. Tracking entries are grouped by lot
 * key, their quantities summed, and listed on one italic line. A separate red line appears when
 * return tracking is required but missing.
 */
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Order;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views {
  public class OrderLineListItemCylinderLotTracked : OrderLineListItemCylinder {
    public OrderLineListItemCylinderLotTracked(IOrderLineViewModel viewModel) : base(viewModel) { }

    public override void AddOrderQuantityTrackingInfo() {
      // A null or empty tracking collection adds no lot row, though the missing-lot check below
      // still runs.
      if (ViewModel.TrackingInformationViewModels != null && ViewModel.TrackingInformationViewModels.Any()) {
        ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        var count = ViewModel.TrackingInformationViewModels.Count();
        // The plural prefix depends on the number of entries before grouping, so two entries for
        // the same lot still read "Lot #s: ".
        var lotInfoLabel = count > 1 ? "Lot #s: " : "Lot #: ";
        var lotInfoDictionary = new Dictionary<string, decimal>();
        foreach (var trackingInfo in ViewModel.TrackingInformationViewModels) {
          // The key is the secondary identifier when manufacturer lot tracking is configured and
          // the primary identifier otherwise, trimmed so identifiers that differ only in
          // surrounding spaces merge.
          string key = StaticConfiguration.Order.UseMfgLotNumberTracking ? trackingInfo.SecondaryIdentifier.NullTrim() : trackingInfo.PrimaryIdentifier.NullTrim();
          // Repeated lots have their quantities added together: entries A:2, A:3 and B:1 give A =
          // 5 and B = 1.
          if (lotInfoDictionary.ContainsKey(key)) {
            lotInfoDictionary[key] += trackingInfo.Quantity.ToDecimal();
          }
          else {
            lotInfoDictionary.Add(key, trackingInfo.Quantity.ToDecimal());
          }
        }

        // Joins the lots with three spaces, for example "Lot #s: A (5)   B (1)". The span of
        // ColumnDefinitions.Count - 1 stretches the text across the remaining columns whatever the
        // grid's width.
        ContentGrid.AddChild(new Label { Style = AppStyles.Size14TextStyle, Text = lotInfoLabel + string.Join("   ", lotInfoDictionary.Select(info => info.Key + " (" + info.Value.ToStringUsingDecimalPlaces() + ")")), VerticalOptions = LayoutOptions.Start, FontAttributes = FontAttributes.Italic }, ContentGrid.RowDefinitions.Count - 1, 1, 1, ContentGrid.ColumnDefinitions.Count - 1);
      }

      // Checks only the return direction: the row appears when return tracking is required and the
      // view model reports it missing.
      if (ViewModel.IsTrackingInfoRequired(ShipOrReturn.Return) && ViewModel.IsMissingTrackingInformation(ShipOrReturn.Return)) {
        ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        ContentGrid.AddChild(new Label { Style = AppStyles.Size14TextStyle, Text = "Missing required lot numbers", VerticalOptions = LayoutOptions.Start, FontAttributes = FontAttributes.Italic, TextColor = AppColors.Red }, ContentGrid.RowDefinitions.Count - 1, 1, 1, ContentGrid.ColumnDefinitions.Count - 1);
      }
    }
  }
}
