/*
 * Builds the tappable list entry for one order line as a Xamarin.Forms grid, with one layout for
 * component lines and another for standalone lines. The constructor only binds the view model.
 * Build must be called afterward, because it creates ContentGrid and every row-adding method
 * dereferences it. Each layout puts the part label, validation icon and unit of measure in a first
 * row and the description in a second, then AddQuantityInformation appends one Auto-height row per
 * quantity fact. Subclasses extend the item by overriding AddQuantityInformation and adding their
 * rows after the base ones.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Order;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views {
  /// <summary>
  /// Five-column grid item whose rows grow downward: every row-adding step first appends a
  /// RowDefinition, then places its children at RowDefinitions.Count - 1, the row it just added.
  /// </summary>
  public abstract class OrderLineListItemBase : ClickableContentView {
    private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
    protected Grid ContentGrid { get; set; }

    protected ILocalSettings LocalSettings => mLocalSettings.Value;
    protected IOrderLineViewModel ViewModel { get; set; }

    /// <summary>
    /// Binds the view model as BindingContext and uses its TappedCommand as this view's Command,
    /// but builds no layout; ContentGrid stays null until Build runs.
    /// </summary>
    protected OrderLineListItemBase(IOrderLineViewModel viewModel) {
      ViewModel = viewModel;
      BindingContext = viewModel;
      Command = viewModel.TappedCommand;
    }

    /// <summary>
    /// Rows come in a fixed order: customer-owned note, per-assembly quantity (components only),
    /// order quantity, then backorder quantity; overrides that call this first add their rows
    /// beneath these.
    /// </summary>
    public virtual void AddQuantityInformation() {
      TryAddCustomerOwned();
      if (ViewModel.IsComponent) {
        AddStandardQtyRow("Per Assembly Qty", ViewModel.QuantityPerAssembly);
      }

      // With price shown, a line ordering 5 at an override price of 12.50 reads "5 @ 12.50";
      // otherwise only the quantity appears, and a null quantity becomes an empty string.
      if (_ShowPrice()) {
        AddStandardQtyRow("Order qty", ViewModel.QuantityOrdered + " @ " + ViewModel.OverridePrice);
      }
      else {
        AddStandardQtyRow("Order qty", ViewModel.QuantityOrdered ?? "");
      }

      // The test uses the order line's decimal value, so a zero or negative backorder adds no row,
      // while the displayed text comes from the view model.
      if (ViewModel.OrderLine.QuantityBackordered > decimal.Zero) {
        AddStandardQtyRow("B/O qty", ViewModel.QuantityBackordered);
      }
    }

    /// <summary>
    /// Adds one label/value row: the label sits in column 2 for components, beside the arrow icon
    /// in column 1, and in column 1 otherwise; the value is right-aligned in column 3.
    /// </summary>
    public void AddStandardQtyRow(string labelText, string valueText) {
      ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      // PadRight pads short labels to ten characters, so "B/O qty" (7) gains three trailing
      // spaces; labels already ten or longer, such as "Per Assembly Qty", are left as they are.
      ContentGrid.AddChild(new Label { Text = labelText.PadRight(10, ' '), Style = AppStyles.Size14BoldTextStyle }, ContentGrid.RowDefinitions.Count - 1, ViewModel.IsComponent ? 2 : 1, 1, 2);
      ContentGrid.AddChild(new Label { Style = AppStyles.Size14BoldTextStyle, HorizontalOptions = LayoutOptions.End, Text = valueText }, ContentGrid.RowDefinitions.Count - 1, 3, 1, 1);
    }

    /// <summary>
    /// Entry point that creates ContentGrid and sets it as Content; the layout is chosen once, from
    /// IsComponent.
    /// </summary>
    public virtual void Build() {
      if (ViewModel.IsComponent) {
        _BuildComponentGrid();
      }
      else {
        _BuildStandardGrid();
      }
    }

    /// <summary>
    /// A null or empty description is replaced by gray placeholder text, so the row always shows
    /// something and keeps its height.
    /// </summary>
    public virtual Label BuildDescriptionLabel() {
      var descriptionLabel = new Label { Style = AppStyles.Size14TextStyle, LineBreakMode = LineBreakMode.TailTruncation, Text = ViewModel.Description };
      if (!string.IsNullOrEmpty(ViewModel.Description)) {
        descriptionLabel.Text = ViewModel.Description;
      }
      else {
        descriptionLabel.Text = "No description provided";
        descriptionLabel.Style = AppStyles.Size14TextStyle;
        descriptionLabel.TextColor = AppColors.Gray;
      }

      return descriptionLabel;
    }

    public virtual Label BuildSupplierPartLabel() {
      return new Label { Style = AppStyles.Size16TextStyle, LineBreakMode = LineBreakMode.TailTruncation, Text = ViewModel.SupplierPartLocation };
    }

    public virtual Label BuildUomLabel() {
      return new Label { Style = AppStyles.Size14BoldTextStyle, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, Text = ViewModel.FormattedUnitOfMeasure };
    }

    /// <summary>
    /// Adds the green note only when all three hold: the item is a gas, the line is customer owned,
    /// and the configuration enables the display.
    /// </summary>
    public virtual void TryAddCustomerOwned() {
      if (ViewModel.OrderLine.ItemType == ItemType.Gas && ViewModel.OrderLine.IsCustomerOwned && StaticConfiguration.Order.DoDisplayCustomerOwnedCylinder) {
        ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        ContentGrid.AddChild(new Label { Text = "(CUSTOMER OWNED)", Style = AppStyles.Size12TextStyle, TextColor = Color.Green }, ContentGrid.RowDefinitions.Count - 1, 1, 1, 2);
      }
    }

    /// <summary>
    /// Component layout: column 1 is Auto so it fits the sub-item arrow, and the warning icon when
    /// present, which indents the part label and description into column 2.
    /// </summary>
    private void _BuildComponentGrid() {
      ContentGrid = new Grid {
        ColumnDefinitions = new ColumnDefinitionCollection {
          new ColumnDefinition { Width = new GridLength(2, GridUnitType.Absolute) },
          new ColumnDefinition { Width = GridLength.Auto },
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(65, GridUnitType.Absolute) },
        },
        RowDefinitions = new RowDefinitionCollection(),
        RowSpacing = 2,
        Margin = new Thickness(2, 0, 2, 8),
      };
      ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      var partLabel = BuildSupplierPartLabel();
      var rightArrowImage = new SvgImageAdvanced {
        HeightRequest = AppStyles.DeviceIconSize15,
        WidthRequest = AppStyles.DeviceIconSize15,
        VerticalOptions = LayoutOptions.Center,
        SvgFileName = "SubItemRightArrow.svg"
      };
      // Invalid lines get Warning.svg and Warning lines get WarningYellow.svg; any other state
      // shows only the arrow.
      if (ViewModel.ValidationState == OrderLineValidationState.Invalid || ViewModel.ValidationState == OrderLineValidationState.Warning) {
        var warningImage = new SvgImageAdvanced {
          HeightRequest = AppStyles.DeviceIconSize15,
          WidthRequest = AppStyles.DeviceIconSize15,
          VerticalOptions = LayoutOptions.Center,
          SvgFileName = ViewModel.ValidationState == OrderLineValidationState.Invalid ? "Warning.svg" : "WarningYellow.svg"
        };
        var imageStack = new StackLayout {
          Orientation = StackOrientation.Horizontal,
          Spacing = 2,
          Children = { rightArrowImage, warningImage },
        };
        ContentGrid.AddChild(imageStack, ContentGrid.RowDefinitions.Count - 1, 1, 1, 1);
      }
      else {
        ContentGrid.AddChild(rightArrowImage, ContentGrid.RowDefinitions.Count - 1, 1, 1, 1);
      }

      ContentGrid.AddChild(partLabel, ContentGrid.RowDefinitions.Count - 1, 2, 1, 2);
      // The unit-of-measure label shares the first row with the part label and is right-aligned,
      // so it sits at the far end of that row.
      ContentGrid.AddChild(BuildUomLabel(), ContentGrid.RowDefinitions.Count - 1, 3, 1, 2);
      ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      ContentGrid.AddChild(BuildDescriptionLabel(), ContentGrid.RowDefinitions.Count - 1, 2, 1, 2);
      AddQuantityInformation();
      Content = ContentGrid;
    }

    /// <summary>
    /// Standalone layout: two narrow fixed columns replace the arrow column, and the part label,
    /// with the warning icon before it when needed, spans all five columns of the first row.
    /// </summary>
    private void _BuildStandardGrid() {
      ContentGrid = new Grid {
        ColumnDefinitions = new ColumnDefinitionCollection {
          new ColumnDefinition { Width = new GridLength(2, GridUnitType.Absolute) },
          new ColumnDefinition { Width = new GridLength(2, GridUnitType.Absolute) },
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
          new ColumnDefinition { Width = new GridLength(65, GridUnitType.Absolute) },
        },
        RowDefinitions = new RowDefinitionCollection(),
        RowSpacing = 2,
        Margin = new Thickness(2, 0, 2, 8),
      };
      ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      var partLabel = BuildSupplierPartLabel();
      if (ViewModel.ValidationState == OrderLineValidationState.Invalid || ViewModel.ValidationState == OrderLineValidationState.Warning) {
        var warningImage = new SvgImageAdvanced {
          HeightRequest = AppStyles.DeviceIconSize15,
          WidthRequest = AppStyles.DeviceIconSize15,
          VerticalOptions = LayoutOptions.Center,
          SvgFileName = ViewModel.ValidationState == OrderLineValidationState.Invalid ? "Warning.svg" : "WarningYellow.svg"
        };
        var imageStack = new StackLayout {
          Orientation = StackOrientation.Horizontal,
          Spacing = 2,
          Children = { warningImage, partLabel },
        };
        ContentGrid.AddChild(imageStack, ContentGrid.RowDefinitions.Count - 1, 0, 1, 5);
      }
      else {
        ContentGrid.AddChild(partLabel, ContentGrid.RowDefinitions.Count - 1, 0, 1, 5);
      }
      // Placed after the part label in the same row; its right alignment keeps it at the end while
      // the part label spans the whole row.
      ContentGrid.AddChild(BuildUomLabel(), ContentGrid.RowDefinitions.Count - 1, 3, 1, 2);
      ContentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
      // The description starts in column 1, so it sits two units further in than the part label.
      ContentGrid.AddChild(BuildDescriptionLabel(), ContentGrid.RowDefinitions.Count - 1, 1, 1, 4);
      AddQuantityInformation();
      Content = ContentGrid;
    }

    /// <summary>
    /// Regular lines always show a price. Kits hide it when priced from the assembly manual or
    /// standard contract. Any other line is a component: its price shows when no parent line is
    /// found, or when the parent uses that pricing source.
    /// </summary>
    private bool _ShowPrice() {
      var showPrice = false;
      if (ViewModel.OrderLine.AssemblyType == AssemblyType.Regular) {
        showPrice = true;
      }
      else if (ViewModel.OrderLine.AssemblyType == AssemblyType.Kit) {
        showPrice = ViewModel.OrderLine.PricingSource != OrderLinePricingSource.AssemblyManualOrStandardContract;
      }
      else {
        // Finds the parent assembly by matching its LineNumber against this line's
        // ComponentTieLine in the current order; the first match wins.
        var parent = CurrentOrder.Instance.OrderLines.FirstOrDefault(line => line.LineNumber.Matches(ViewModel.OrderLine.ComponentTieLine));
        showPrice = parent == null || parent.PricingSource == OrderLinePricingSource.AssemblyManualOrStandardContract;
      }

      return showPrice;
    }
  }
}
