/*
 * Extends the base order line item with cylinder rows that appear after the standard quantity
 * rows. One row warns when an order line still needs a volume. Another shows ship and return
 * counts side by side in a nested grid. Last comes an empty hook, AddOrderQuantityTrackingInfo,
 * where subclasses add tracking rows.
 */
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views {
  public class OrderLineListItemCylinder : OrderLineListItemBase {
    public OrderLineListItemCylinder(IOrderLineViewModel viewModel) : base(viewModel) { }

    /// <summary>
    /// Left empty here, so plain cylinder items add no tracking rows; it runs last, so override
    /// rows appear below the ship and return row.
    /// </summary>
    public virtual void AddOrderQuantityTrackingInfo() {
    }

    public override void AddQuantityInformation() {
      base.AddQuantityInformation();
      // The warning needs all four conditions: order mode, volume required, a non-zero ordered
      // quantity, and a volume still at zero.
      if (ViewModel.OrderLine.MobileOrderMode == MobileOrderMode.Order && ViewModel.IsVolumeRequired && ViewModel.OrderLine.QuantityOrdered != decimal.Zero && ViewModel.OrderLine.Volume == decimal.Zero) {
        ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        ContentGrid.AddChild(new Label { Style = AppStyles.Size14TextStyle, Text = "Missing required volume", VerticalOptions = LayoutOptions.Start, FontAttributes = FontAttributes.Italic, TextColor = AppColors.Red, LineBreakMode = LineBreakMode.TailTruncation }, ContentGrid.RowDefinitions.Count - 1, 1, 1, 2);
      }

      // Quotes and lines whose ship/return setting is NotApplicable get no ship/return row.
      if (!ViewModel.OrderLine.IsQuote && ViewModel.CylinderShipReturn != MobileCore.Models.Enums.ShipOrReturn.NotApplicable) {
        ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        // The 30-unit middle column is a fixed gap between the Ships and Returns labels, which sit
        // in the two Auto columns.
        var grid = new Grid {
          ColumnDefinitions = new ColumnDefinitionCollection {
            new ColumnDefinition { Width = GridLength.Auto },
            new ColumnDefinition { Width = new GridLength(30, GridUnitType.Absolute) },
            new ColumnDefinition { Width = GridLength.Auto },
          }
        };
        var shipLabel = new Label { Style = AppStyles.Size14BoldTextStyle, Text = "Ships: " + ViewModel.Ships };
        var returnsLabel = new Label { Style = AppStyles.Size14BoldTextStyle, Text = "Returns: " + ViewModel.Returns };
        grid.AddChild(shipLabel, 0, 0, 1, 1);
        grid.AddChild(returnsLabel, 0, 2, 1, 1);
        ContentGrid.AddChild(grid, ContentGrid.RowDefinitions.Count - 1, 1, 1, 3);
      }
      AddOrderQuantityTrackingInfo();
    }
  }
}
