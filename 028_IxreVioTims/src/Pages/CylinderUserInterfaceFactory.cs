/*
 * Builds the Xamarin.Forms controls for cylinder data-entry pages and lays them out in a
 * three-column page grid, driven by per-field metadata in FieldTypeDictionary. Each Add method
 * appends one or more auto-height rows to the grid and places its controls on the newest row
 * through RowDefinitions.Count - 1, so controls appear in the order the Add calls are made. The
 * Add methods rely on Build methods that create entries, error labels, icons and switches, and
 * these look up each field's prompt, binding path, length limit and verification mode in the
 * dictionary. Every binding is a path resolved against whatever BindingContext the page supplies,
 * and icons and entries pass their CylinderFieldType as command parameter so one view model
 * command can serve many fields.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Behaviors;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Converters;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Converters;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
	/// <summary>
	/// All members are static, and FieldTypeDictionary is the only shared state. It is declared
	/// last, but as a static field initializer it is filled before any method here can read it. A
	/// field type missing from it makes any lookup throw KeyNotFoundException, and a change to one
	/// of its entries affects every control built afterwards.
	/// </summary>
	public static class CylinderUserInterfaceFactory
	{
		// Factory builder and adder methods

		public static ClickableSvgImageView _BuildImage(CylinderFieldType fieldType, string svgFileName, string binding)
		{
			// BuildScanImage and BuildSearchImage both call this and differ only in the SVG file
			// and the command path. The top margin of 10 is the same as the material entry's top
			// margin. End alignment puts the icon at the right edge of whatever grid cell it is
			// added to.
			var image = new ClickableSvgImageView
			{
				ImageHeightWidth = AppStyles.DeviceIconSize25,
				SvgFileName = svgFileName,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Start,
				Padding = 5,
				Margin = new Thickness(0, 10, 0, 0)
			};

			// The binding is OneTime, so the command is read from the BindingContext once, and a
			// command the view model replaces later is not picked up. The CommandParameter carries
			// the field type so a single SearchCommand or ScanBarcodeCommand can tell which field
			// was tapped.
			image.SetBinding(ClickableSvgImageView.ExtendedCommandProperty, new Binding(binding, BindingMode.OneTime));
			image.CommandParameter = fieldType;

			return image;
		}

		/// <summary>
		/// Adds three rows: the date entry with its calendar icon overlaid in column 2, then the
		/// error label, then a format hint row from _AddDateFormatDescriptor. The entry spans
		/// columns 0 to 2, so the grid needs the three columns from BuildStandardPageGrid.
		/// </summary>
		public static void AddDateSentToVendor(Grid grid)
		{
			var dateFieldParts = BuildDateFields(CylinderFieldType.DateSentToVendor);

			// Row 1: Date entry and image
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			// The entry spans all three columns. The icon, added second on the same row, sits
			// above the entry's right end in column 2.
			grid.AddChild(dateFieldParts[0], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
			grid.AddChild(dateFieldParts[2], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 2, rowSpan: 1, columnSpan: 1);

			// Row 2: Validation errors label
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(dateFieldParts[1], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			// Passing string.Empty makes the hint's visibility follow the field's own value.
			// DateSentToVendor is not validatable, so the path used is plain DateSentToVendor.
			_AddDateFormatDescriptor(grid, CylinderFieldType.DateSentToVendor, string.Empty);
		}

		/// <summary>
		/// Lays a semi-transparent white BoxView across the last row, above whatever was added to
		/// that row before it. It adds no row itself, so at least one row must already exist. With
		/// an empty grid the row index would be -1.
		/// </summary>
		public static void AddDisabledBoxView(Grid grid, int columnSpan)
		{
			grid.AddChild(
				new BoxView
				{
					Color = AppColors.WhiteMediumTransparency,
				},
				rowIndex: grid.RowDefinitions.Count - 1,
				columnIndex: 0,
				rowSpan: 1,
				columnSpan: columnSpan);
		}

		/// <summary>
		/// DotNumber is validatable, so the entry binds DotNumber.Value and the error label binds
		/// DotNumber.IsValid and DotNumber.Errors. Verification runs when the entry loses focus.
		/// Two rows are added: entry, then error label.
		/// </summary>
		public static void AddDotNumber(Grid grid)
		{
			var entryAndErrorLabel = BuildEntryAndErrorLabel(CylinderFieldType.DotNumber);

			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(entryAndErrorLabel.Item1, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(entryAndErrorLabel.Item2, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
		}

		/// <summary>
		/// Adds one row holding the Exchange switch and its label, with the switch bound to
		/// IsExchange.
		/// </summary>
		public static void AddExchange(Grid grid)
		{
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(BuildSingleSwitchGrid(CylinderFieldType.Exchange), rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
		}

		/// <summary>
		/// Adds four rows: the item entry with its icons, a row shared by the item description and
		/// the item error label, and the two location rows from AddLocation. Returns the item
		/// entry.
		/// </summary>
		public static CUEntryMaterial AddItemAndLocation(Grid grid, bool canEnterLocation, bool showBarcodeImage)
		{
			// Parts
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			var entryAndErrorLabel = BuildEntryAndErrorLabel(CylinderFieldType.SupplierPart);
			grid.AddChild(entryAndErrorLabel.Item1, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			var searchImage = BuildSearchImage(CylinderFieldType.SupplierPart);
			grid.AddChild(searchImage, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 2, rowSpan: 1, columnSpan: 1);

			// The barcode icon shares column 2 with the search icon. Its right margin of 60 shifts
			// it left so the two icons sit side by side instead of on top of each other.
			if (showBarcodeImage)
			{
				var barcodeImage = BuildScanImage(CylinderFieldType.SupplierPart);
				barcodeImage.Margin = new Thickness(0, 10, 60, 0);
				grid.AddChild(barcodeImage, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 2, rowSpan: 1, columnSpan: 1);
			}

			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			// The descriptor and the error label go into the same cell of this row. The
			// descriptor's visibility comes from ItemDescription through
			// StringToVisibilityConverter, and the error label's comes from the item's errors.
			var descriptor = BuildDescriptorLabel(FieldTypeDictionary[CylinderFieldType.SupplierPart].DescriptorLabelBinding);
			grid.AddChild(descriptor, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			grid.AddChild(entryAndErrorLabel.Item2, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			// Location
			AddLocation(grid, CylinderFieldType.Location, canEnterLocation);

			return entryAndErrorLabel.Item1;
		}

		/// <summary>
		/// The field type comes from the caller, so any field with a dictionary entry can use this
		/// layout. Two rows are added: entry, then error label.
		/// </summary>
		public static void AddLocation(Grid grid, CylinderFieldType cylinderFieldType, bool canEnterLocation)
		{
			var entryAndErrorLabel = BuildEntryAndErrorLabel(cylinderFieldType);
			// This overrides the limit that _ApplyBindingsToMaterialEntry copied from the
			// dictionary, so it must run after BuildEntryAndErrorLabel.
			entryAndErrorLabel.Item1.MaxCharacters = null;  // We ignore the MaxCharacters value

			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(entryAndErrorLabel.Item1, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			// Cover the control with a boxview: transparent if the location can be entered, dimmed otherwise
			if (canEnterLocation)
			{
				AddTransparentDisabledBoxView(grid, 3);
			}
			else
			{
				AddDisabledBoxView(grid, 3);
			}

			// The search icon is added after the box view so it is layered above that overlay.
			// When location cannot be entered, the row gets no icon at all.
			if (canEnterLocation)
			{
				var searchImage = BuildSearchImage(cylinderFieldType);
				grid.AddChild(searchImage, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 2, rowSpan: 1, columnSpan: 1);
			}

			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(entryAndErrorLabel.Item2, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
		}

		/// <summary>
		/// Adds the entry row and the error row but, unlike the other date adders, no format hint
		/// row. When visibleProperty names a property, only the entry and the calendar icon follow
		/// it, and the error label keeps its error-driven visibility. Returns the entry.
		/// </summary>
		public static View AddLotExpirationDate(Grid grid, string visibleProperty)
		{
			var dateFieldParts = BuildDateFields(CylinderFieldType.LotNumberExpirationDate);

			if (!string.IsNullOrWhiteSpace(visibleProperty))
			{
				dateFieldParts[0].SetBinding(VisualElement.IsVisibleProperty, visibleProperty);
				dateFieldParts[2].SetBinding(VisualElement.IsVisibleProperty, visibleProperty);
			}

			// Row 1: Date entry and image
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(dateFieldParts[0], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
			grid.AddChild(dateFieldParts[2], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 2, rowSpan: 1, columnSpan: 1);

			// Row 2: Lot Validation errors label
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(dateFieldParts[1], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			return dateFieldParts[0];
		}

		/// <summary>
		/// Parts come from BuildLotNumberFields as entry, error label, barcode icon. LotNumber
		/// verifies when the entry loses focus, per its dictionary entry.
		/// </summary>
		public static View AddLotNumber(Grid grid, bool showBarcodeImage, string visibleProperty = null)
		{
			var lotNumberParts = BuildLotNumberFields();

			if (!string.IsNullOrWhiteSpace(visibleProperty))
			{
				lotNumberParts[0].SetBinding(VisualElement.IsVisibleProperty, visibleProperty);
				lotNumberParts[2].SetBinding(VisualElement.IsVisibleProperty, visibleProperty);
			}

			// Row 1: Entry, barcode image
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(lotNumberParts[0], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			// Without the barcode icon the entry keeps the whole row, including column 2.
			if (showBarcodeImage)
			{
				grid.AddChild(lotNumberParts[2], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 2, rowSpan: 1, columnSpan: 1);
			}

			// Row 2: Error label
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(lotNumberParts[1], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			// The returned view is part [0], the entry.
			return lotNumberParts[0];
		}

		/// <summary>
		/// Uses the same three-row layout as AddDateSentToVendor. ManufacturersDate is validatable,
		/// so the entry binds ManufacturersDate.Value and the hint row's visibility follows that
		/// same path.
		/// </summary>
		public static void AddManufacturersDate(Grid grid)
		{
			var dateFieldParts = BuildDateFields(CylinderFieldType.ManufacturersDate);

			// Row 1: Date entry and image
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(dateFieldParts[0], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
			grid.AddChild(dateFieldParts[2], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 2, rowSpan: 1, columnSpan: 1);

			// Row 2: Validation errors label
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(dateFieldParts[1], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			_AddDateFormatDescriptor(grid, CylinderFieldType.ManufacturersDate, string.Empty);
		}

		/// <summary>
		/// Adds one row containing the Plus and Star switch pairs side by side, laid out by
		/// BuildDoubleSwitchGrid.
		/// </summary>
		public static void AddPlusAndStar(Grid grid)
		{
			// Plus and star
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(BuildDoubleSwitchGrid(CylinderFieldType.Plus, CylinderFieldType.Star), rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
		}

		/// <summary>
		/// Quantity is not validatable, so its error label reads the shared Errors property through
		/// converters given CylinderFieldType.Quantity. VerifyCommand fires when the entry loses
		/// focus.
		/// </summary>
		public static void AddQuantity(Grid grid)
		{
			var entryAndErrorLabel = BuildEntryAndErrorLabel(CylinderFieldType.Quantity);

			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(entryAndErrorLabel.Item1, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(entryAndErrorLabel.Item2, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
		}

		/// <summary>
		/// Works like AddManufacturersDate, except that visibleProperty, when given, drives the
		/// entry, the calendar icon and the format hint. Otherwise the hint follows the entered
		/// RetestDate.Value.
		/// </summary>
		public static void AddRetestDate(Grid grid, string visibleProperty = null)
		{
			var dateFieldParts = BuildDateFields(CylinderFieldType.RetestDate);

			if (!string.IsNullOrWhiteSpace(visibleProperty))
			{
				dateFieldParts[0].SetBinding(VisualElement.IsVisibleProperty, visibleProperty);
				dateFieldParts[2].SetBinding(VisualElement.IsVisibleProperty, visibleProperty);
			}

			// Row 1: Date entry and image
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(dateFieldParts[0], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
			grid.AddChild(dateFieldParts[2], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 2, rowSpan: 1, columnSpan: 1);

			// Row 2: Validation errors label
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(dateFieldParts[1], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			// A null visibleProperty behaves like string.Empty here, because
			// _AddDateFormatDescriptor tests with IsNullOrEmpty.
			_AddDateFormatDescriptor(grid, CylinderFieldType.RetestDate, visibleProperty);
		}

		/// <summary>
		/// Same layout as AddRetestDate, for ShelfLifeDate, but it also returns the entry.
		/// </summary>
		public static CUEntryMaterial AddShelfLifeDate(Grid grid, string visibleProperty)
		{
			var dateFieldParts = BuildDateFields(CylinderFieldType.ShelfLifeDate);

			if (!string.IsNullOrWhiteSpace(visibleProperty))
			{
				dateFieldParts[0].SetBinding(VisualElement.IsVisibleProperty, visibleProperty);
				dateFieldParts[2].SetBinding(VisualElement.IsVisibleProperty, visibleProperty);
			}

			// Row 1: Date entry and image
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(dateFieldParts[0], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
			grid.AddChild(dateFieldParts[2], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 2, rowSpan: 1, columnSpan: 1);

			// Row 2: Validation errors label
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(dateFieldParts[1], rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			_AddDateFormatDescriptor(grid, CylinderFieldType.ShelfLifeDate, visibleProperty);

			// The cast always holds, because part [0] is the CUEntryMaterial built by
			// BuildEntryAndErrorLabel.
			return (CUEntryMaterial)dateFieldParts[0];
		}

		/// <summary>
		/// Adds the same overlay as AddDisabledBoxView but fully transparent, so the covered
		/// control looks unchanged while the box sits above it in the last row. Like that method,
		/// it needs at least one existing row.
		/// </summary>
		public static void AddTransparentDisabledBoxView(Grid grid, int columnSpan)
		{
			grid.AddChild(
				new BoxView
				{
					Color = AppColors.Transparent,
				},
				rowIndex: grid.RowDefinitions.Count - 1,
				columnIndex: 0,
				rowSpan: 1,
				columnSpan: columnSpan);
		}

		/// <summary>
		/// The truck entry is covered by a transparent box. The search icon is added after the box
		/// so it is layered on top. Truck has no MaxCharacters in the dictionary, so no limit is
		/// applied.
		/// </summary>
		public static void AddTruck(Grid grid)
		{
			var entryAndErrorLabel = BuildEntryAndErrorLabel(CylinderFieldType.Truck);
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(entryAndErrorLabel.Item1, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			AddTransparentDisabledBoxView(grid, 3);

			var searchImage = BuildSearchImage(CylinderFieldType.Truck);
			grid.AddChild(searchImage, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 2, rowSpan: 1, columnSpan: 1);

			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(entryAndErrorLabel.Item2, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
		}

		/// <summary>
		/// Vendor is validatable: the entry binds VendorNumber.Value, and the error label binds
		/// VendorNumber.IsValid and VendorNumber.Errors. As in AddItemAndLocation, the second row
		/// holds the VendorName descriptor and the error label in the same cell. Returns the vendor
		/// entry.
		/// </summary>
		public static CUEntryMaterial AddVendor(Grid grid)
		{
			// Parts
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			var entryAndErrorLabel = BuildEntryAndErrorLabel(CylinderFieldType.Vendor);
			grid.AddChild(entryAndErrorLabel.Item1, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			var searchImage = BuildSearchImage(CylinderFieldType.Vendor);
			grid.AddChild(searchImage, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 2, rowSpan: 1, columnSpan: 1);

			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			var descriptor = BuildDescriptorLabel(FieldTypeDictionary[CylinderFieldType.Vendor].DescriptorLabelBinding);
			grid.AddChild(descriptor, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			grid.AddChild(entryAndErrorLabel.Item2, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			return entryAndErrorLabel.Item1;
		}

		/// <summary>
		/// Only the entry gets the visibility binding, and the error label keeps its own. Both
		/// parts are returned so the caller can reach the numeric entry and its error label.
		/// </summary>
		public static Tuple<CUEntryMaterial, Label> AddVolume(Grid grid, string visibleProperty)
		{
			var entryAndErrorLabel = BuildVolumeFields();
			if (!string.IsNullOrWhiteSpace(visibleProperty))
			{
				entryAndErrorLabel.Item1.SetBinding(VisualElement.IsVisibleProperty, visibleProperty);
			}

			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(entryAndErrorLabel.Item1, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(entryAndErrorLabel.Item2, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			return entryAndErrorLabel;
		}

		/// <summary>
		/// Uses the same overlay-and-search layout as AddTruck, for the WorkFlowState field.
		/// </summary>
		public static void AddWorkflowState(Grid grid)
		{
			var entryAndErrorLabel = BuildEntryAndErrorLabel(CylinderFieldType.WorkFlowState);
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(entryAndErrorLabel.Item1, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);

			AddTransparentDisabledBoxView(grid, 3);

			var searchImage = BuildSearchImage(CylinderFieldType.WorkFlowState);
			grid.AddChild(searchImage, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 2, rowSpan: 1, columnSpan: 1);

			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			grid.AddChild(entryAndErrorLabel.Item2, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
		}

		// Component Builders

		public static View[] BuildDateFields(CylinderFieldType fieldType)
		{
			// Returns a three-element array in a fixed order that the date adders index into: [0]
			// the entry, [1] the error label, [2] the calendar icon.
			var entryAndErrorLabel = BuildEntryAndErrorLabel(fieldType);

			// The date entry takes whole non-negative numbers only, so a date is typed as digits
			// in the format named by the field's hint.
			_ApplyDateEntry(entryAndErrorLabel.Item1);

			var dateImage = BuildDatePickerSvgImageAdvanced(fieldType);

			var returnViews = new View[] { entryAndErrorLabel.Item1, entryAndErrorLabel.Item2, dateImage };
			return returnViews;
		}

		public static DatePickerSvgImageAdvanced BuildDatePickerSvgImageAdvanced(CylinderFieldType fieldType)
		{
			// Builds the calendar icon for a date field. Its tap command, its date calculator and
			// its date all come from the BindingContext.
			var datePickerSvgImageAdvanced = new DatePickerSvgImageAdvanced
			{
				SvgFileName = "CalendarOrange.svg",
				ImageHeightWidth = AppStyles.DeviceIconSize25,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.End,
				Margin = new Thickness(5, 15, 5, 5),
			};

			datePickerSvgImageAdvanced.SetBinding(DatePickerSvgImageAdvanced.ExtendedCommandProperty, new Binding("DatePickerCommand", BindingMode.OneTime));

			// The field type is the parameter of DatePickerCommand, so one command serves every
			// date field.
			datePickerSvgImageAdvanced.CommandParameter = fieldType;
			datePickerSvgImageAdvanced.SetBinding(DatePickerSvgImageAdvanced.PickerDateCalculatorProperty, new Binding("CalculatePickerDate", BindingMode.OneTime));
			// Unlike the two command bindings, this one gives no mode, so DateProperty's default
			// mode applies.
			datePickerSvgImageAdvanced.SetBinding(DatePickerSvgImageAdvanced.DateProperty, new Binding("DateTime"));

			return datePickerSvgImageAdvanced;
		}

		public static Label BuildDescriptorLabel(string labelTextBinding)
		{
			// Tail truncation keeps a long description from wrapping past the row.
			var label = new Label
			{
				Style = AppStyles.Size14TextStyle,
				Margin = new Thickness(5, 3, 0, 0),
				LineBreakMode = LineBreakMode.TailTruncation
			};

			// Text and visibility use the same path, and visibility goes through
			// StringToVisibilityConverter.
			label.SetBinding(Label.TextProperty, new Binding(labelTextBinding));
			label.SetBinding(VisualElement.IsVisibleProperty, new Binding(labelTextBinding, converter: new StringToVisibilityConverter()));

			return label;
		}

		public static Label BuildDisplayOnlyLabel(CylinderFieldType fieldType)
		{
			var label = new Label
			{
				LineBreakMode = LineBreakMode.NoWrap,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 0, 0, 5)
			};
			// Binds the raw PropertyBinding path, without the .Value suffix that the material
			// entries add for validatable fields.
			label.SetBinding(Label.TextProperty, new Binding(FieldTypeDictionary[fieldType].PropertyBinding));

			return label;
		}

		public static Grid BuildDoubleSwitchGrid(CylinderFieldType leftFieldType, CylinderFieldType rightFieldType)
		{
			var doubleSwitchGrid = new Grid
			{
				Margin = new Thickness(0, 10, 0, 0)
			};

			doubleSwitchGrid.RowDefinitions = new RowDefinitionCollection
			{
				FormsExtension.AutoRow(),
			};

			// Uses six columns: switch, label, 1-star spacer, switch, label, 2-star spacer. Spare
			// width is split one third to the middle gap and two thirds to the right end: with 90
			// units spare, 30 go between the pairs and 60 after the right pair.
			doubleSwitchGrid.ColumnDefinitions = new ColumnDefinitionCollection
			{
				FormsExtension.AutoColumn(),
				FormsExtension.AutoColumn(),
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
				FormsExtension.AutoColumn(),
				FormsExtension.AutoColumn(),
				new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },    // This extends the other two pairs to the edges of the space vs. centering them with a middle space
			};

			// Left stuff
			var leftItem = BuildSwitchAndLabel(leftFieldType);
			doubleSwitchGrid.AddChild(leftItem.Item1, rowIndex: 0, columnIndex: 0, rowSpan: 1, columnSpan: 1);
			doubleSwitchGrid.AddChild(leftItem.Item2, rowIndex: 0, columnIndex: 1, rowSpan: 1, columnSpan: 1);

			// Right stuff
			var rightItem = BuildSwitchAndLabel(rightFieldType);
			doubleSwitchGrid.AddChild(rightItem.Item1, rowIndex: 0, columnIndex: 3, rowSpan: 1, columnSpan: 1);
			doubleSwitchGrid.AddChild(rightItem.Item2, rowIndex: 0, columnIndex: 4, rowSpan: 1, columnSpan: 1);

			return doubleSwitchGrid;
		}

		public static Tuple<CUEntryMaterial, Label> BuildEntryAndErrorLabel(CylinderFieldType fieldType)
		{
			// Every material text field is built here, and this is where the two error-reporting
			// styles split.
			var entry = BuildStandarMaterialEntry(fieldType);

			var errorLabel = new Label
			{
				Style = AppStyles.Size14TextStyle,
				Margin = new Thickness(5, 2, 0, 0),
				TextColor = AppColors.Red
			};

			var fieldTypeDescriptor = FieldTypeDictionary[fieldType];
			if (fieldTypeDescriptor.UsesValidatableObject)
			{
				// For a validatable field the label reads the field object itself. For Vendor the
				// paths become VendorNumber.IsValid, inverted so the label shows when the value is
				// false, and VendorNumber.Errors, reduced to one message by
				// FirstValidationErrorConverter.
				errorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding($"{fieldTypeDescriptor.PropertyBinding}.IsValid", BindingMode.OneWay, new InvertedBooleanConverter()));
				errorLabel.SetBinding(Label.TextProperty, new Binding($"{fieldTypeDescriptor.PropertyBinding}.Errors", BindingMode.OneWay, new FirstValidationErrorConverter()));
			}
			else
			{
				// Other fields share one Errors property on the context. The field type is passed
				// as converter parameter so both converters pick out this field's error.
				errorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding($"Errors", BindingMode.Default, new CylinderFieldTypeErrorToBooleanConverter(), fieldType));
				errorLabel.SetBinding(Label.TextProperty, new Binding($"Errors", BindingMode.Default, new CylinderFieldTypeErrorToStringConverter(), fieldType));
			}

			return new Tuple<CUEntryMaterial, Label>(entry, errorLabel);
		}

		public static Label BuildFieldPromptLabel(string labelText)
		{
			// Builds a caption label whose text is set directly rather than bound.
			var label = new Label
			{
				LineBreakMode = LineBreakMode.NoWrap,
				Text = labelText,
				Style = AppStyles.PromptStyle,
				VerticalOptions = LayoutOptions.Center,
			};

			return label;
		}

		public static View[] BuildLotNumberFields()
		{
			// Returns [0] entry, [1] error label, [2] barcode icon. This is the same index order
			// as BuildDateFields, so AddLotNumber uses the same positions.
			var entryAndErrorLabel = BuildEntryAndErrorLabel(CylinderFieldType.LotNumber);
			var barcodeImage = BuildScanImage(CylinderFieldType.LotNumber);

			var returnViews = new View[] { entryAndErrorLabel.Item1, entryAndErrorLabel.Item2, barcodeImage };
			return returnViews;
		}

		public static ClickableSvgImageView BuildScanImage(CylinderFieldType fieldType)
		{
			// Uses the orange barcode icon wired to ScanBarcodeCommand.
			return _BuildImage(fieldType, "BarcodeSimpleOrange.svg", "ScanBarcodeCommand");
		}

		public static ClickableSvgImageView BuildSearchImage(CylinderFieldType fieldType)
		{
			// Uses the orange search icon wired to SearchCommand.
			return _BuildImage(fieldType, "SearchOrange.svg", "SearchCommand");
		}

		public static Grid BuildSingleSwitchGrid(CylinderFieldType fieldType)
		{
			// Builds one row with two auto columns, switch then label, and the same top margin of
			// 10 as the double switch grid.
			var switchGrid = new Grid
			{
				Margin = new Thickness(0, 10, 0, 0)
			};

			switchGrid.RowDefinitions = new RowDefinitionCollection
			{
				FormsExtension.AutoRow(),
			};

			switchGrid.ColumnDefinitions = new ColumnDefinitionCollection
			{
				FormsExtension.AutoColumn(),
				FormsExtension.AutoColumn(),
			};

			var switchAndLabel = BuildSwitchAndLabel(fieldType);
			switchGrid.AddChild(switchAndLabel.Item1, rowIndex: 0, columnIndex: 0, rowSpan: 1, columnSpan: 1);
			switchGrid.AddChild(switchAndLabel.Item2, rowIndex: 0, columnIndex: 1, rowSpan: 1, columnSpan: 1);

			return switchGrid;
		}

		// Simple object factory methods

		public static Grid BuildStandardPageGrid()
		{
			// The grid starts with no rows, and every Add method appends its own, so the row count
			// grows with each call. RowSpacing is 0, so vertical gaps come only from the
			// children's margins. The Add methods place icons in column 2, over the end of an
			// entry that spans all three columns.
			var grid = new Grid
			{
				Margin = 0,
				Padding = new Thickness(5, 0, 5, 10),
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), },   // Column 0, expand to fill any space
					FormsExtension.AutoColumn(), // Column 1, Search icon
					FormsExtension.AutoColumn(), // Column 2, Barcode icon
				},
				RowSpacing = 0,
			};

			grid.RowDefinitions = new RowDefinitionCollection();

			return grid;
		}

		public static CUEntry BuildStandarEntry(CylinderFieldType fieldType)
		{
			// This plain CUEntry variant takes its placeholder from the dictionary's Placeholder
			// rather than Prompt. _ApplyBindingsToEntry binds PropertyBinding directly, with no
			// .Value for validatable fields.
			var entry = new CUEntry { IsUppercase = true };
			_ApplyBindingsToEntry(entry, fieldType);

			return entry;
		}

		public static CUEntryMaterial BuildStandarMaterialEntry(CylinderFieldType fieldType)
		{
			// The Prompt doubles as the placeholder, for example VENDOR for the vendor entry. The
			// dictionary's Placeholder text is not used by material entries.
			var entry = new CUEntryMaterial()
			{
				Placeholder = FieldTypeDictionary[fieldType].Prompt,
				IsUppercase = true,
				Margin = new Thickness(0, 10, 0, 0),
			};
			_ApplyBindingsToMaterialEntry(entry, fieldType);

			return entry;
		}

		public static Tuple<YesNoSwitch, Label> BuildSwitchAndLabel(CylinderFieldType fieldType)
		{
			var yesNoSwitch = new YesNoSwitch();
			// IsToggled binds straight to the field's path, for example IsPlus for Plus. The label
			// shows the Prompt as fixed text.
			yesNoSwitch.SetBinding(Xamarin.Forms.Switch.IsToggledProperty, new Binding(FieldTypeDictionary[fieldType].PropertyBinding));

			var switchLabel = new Label
			{
				LineBreakMode = LineBreakMode.NoWrap,
				Text = FieldTypeDictionary[fieldType].Prompt,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Start,
				TextColor = AppColors.Gray,
			};

			return new Tuple<YesNoSwitch, Label>(yesNoSwitch, switchLabel);
		}

		public static Tuple<CUEntryMaterial, Label> BuildVolumeFields()
		{
			// Volume becomes a numeric entry that refuses negatives. No decimal count is set here,
			// unlike _ApplyDateEntry, which sets 0.
			var entryAndErrorLabel = BuildEntryAndErrorLabel(CylinderFieldType.Volume);
			entryAndErrorLabel.Item1.DisallowNegatives = true;
			entryAndErrorLabel.Item1.CUEntryBehaviorType = CUEntryBehaviorType.Numeric;
			return entryAndErrorLabel;
		}

		static void _AddDateFormatDescriptor(Grid grid, CylinderFieldType cylinderFieldType, string visibilityProperty)
		{
			// Appends its own row with an italic gray hint that shows the dictionary's Placeholder
			// text, such as the MMYY format note for RetestDate.
			grid.RowDefinitions.Add(FormsExtension.AutoRow());
			var descriptor = new Label
			{
				Style = AppStyles.Size15TextStyle,
				FontAttributes = FontAttributes.Italic,
				Margin = new Thickness(5, 3, 0, 0),
				LineBreakMode = LineBreakMode.TailTruncation,
				TextColor = AppColors.Gray,
				Text = FieldTypeDictionary[cylinderFieldType].Placeholder
			};

			var bindingProperty = FieldTypeDictionary[cylinderFieldType].PropertyBinding;
			// For a validatable field the value lives under .Value, so ManufacturersDate becomes
			// ManufacturersDate.Value. Other fields use the plain path.
			if (FieldTypeDictionary[cylinderFieldType].UsesValidatableObject)
			{
				bindingProperty += ".Value";
			}

			// An explicit visibility property wins; otherwise the hint follows the entered value
			// through InvertedStringToVisibilityConverter. A whitespace-only property passes this
			// IsNullOrEmpty test and is bound as a path, although the callers' IsNullOrWhiteSpace
			// tests skip it.
			if (!string.IsNullOrEmpty(visibilityProperty))
			{
				descriptor.SetBinding(VisualElement.IsVisibleProperty, new Binding(visibilityProperty));
			}
			else
			{
				descriptor.SetBinding(VisualElement.IsVisibleProperty, new Binding(bindingProperty, converter: new InvertedStringToVisibilityConverter()));
			}


			grid.AddChild(descriptor, rowIndex: grid.RowDefinitions.Count - 1, columnIndex: 0, rowSpan: 1, columnSpan: 3);
		}

		static void _ApplyBindingsToEntry(CUEntry entry, CylinderFieldType fieldType)
		{
			// Only BuildStandarEntry calls this, for a plain CUEntry.
			var fieldDescriptor = FieldTypeDictionary[fieldType];

			// A blank Placeholder leaves the entry's own placeholder untouched.
			if (!string.IsNullOrWhiteSpace(fieldDescriptor.Placeholder))
			{
				entry.Placeholder = fieldDescriptor.Placeholder;
			}

			entry.SetBinding(Entry.TextProperty, new Binding(fieldDescriptor.PropertyBinding));

			// DoesVerifyOnSearch takes precedence. A field with both flags set runs VerifyCommand
			// only on Return and never on unfocus.
			if (fieldDescriptor.DoesVerifyOnSearch)
			{
				entry.SetBinding(CUEntry.CompleteCommandProperty, new Binding("VerifyCommand", BindingMode.OneTime));
				entry.CompleteCommandParameter = fieldType;
				entry.ReturnType = ReturnType.Search;      // Search when Return/Enter/Done is tapped
			}
			else if (fieldDescriptor.DoesVerifyOnUnfocus)
			{
				entry.SetBinding(CUEntry.UnfocusCommandProperty, new Binding("VerifyCommand", BindingMode.OneTime));
				entry.UnfocusCommandParameter = fieldType;
			}

			// A MaxCharacters of 0, the value when a dictionary entry leaves it unset, means no
			// limit is applied, and the entry keeps its default.
			if (fieldDescriptor.MaxCharacters != 0)
			{
				entry.MaxCharacters = fieldDescriptor.MaxCharacters;
			}
		}

		static void _ApplyBindingsToMaterialEntry(CUEntryMaterial entry, CylinderFieldType fieldType)
		{
			// This is the material counterpart of _ApplyBindingsToEntry, adding the validatable
			// .Value path and the one-way option.
			var fieldDescriptor = FieldTypeDictionary[fieldType];

			if (fieldDescriptor.UsesValidatableObject)
			{
				Binding binding = new Binding($"{fieldDescriptor.PropertyBinding}.Value");
				// IsBindingOneWay is read only on this validatable branch. Without it, the binding
				// keeps the Text property's default mode.
				if (fieldDescriptor.IsBindingOneWay)
				{
					binding.Mode = BindingMode.OneWay;
				}

				entry.SetBinding(Entry.TextProperty, binding);
			}
			else
			{
				entry.SetBinding(Entry.TextProperty, new Binding(fieldDescriptor.PropertyBinding));
			}

			// Uses the same precedence as _ApplyBindingsToEntry. VerifyCommand receives the field
			// type, so one command checks whichever field completed or lost focus.
			if (fieldDescriptor.DoesVerifyOnSearch)
			{
				entry.SetBinding(CUEntry.CompleteCommandProperty, new Binding("VerifyCommand", BindingMode.OneTime));
				entry.CompleteCommandParameter = fieldType;
				entry.ReturnType = ReturnType.Search;      // Search when Return/Enter/Done is tapped
			}
			else if (fieldDescriptor.DoesVerifyOnUnfocus)
			{
				entry.SetBinding(CUEntry.UnfocusCommandProperty, new Binding("VerifyCommand", BindingMode.OneTime));
				entry.UnfocusCommandParameter = fieldType;
			}

			// Here too 0 means unset. AddLocation later replaces the limit with null.
			if (fieldDescriptor.MaxCharacters != 0)
			{
				entry.MaxCharacters = fieldDescriptor.MaxCharacters;
			}

		}

		static void _ApplyDateEntry(CUEntryMaterial entry)
		{
			// Makes the entry accept whole, non-negative numbers only, so date fields take digits
			// with no separators.
			entry.CUEntryBehaviorType = CUEntryBehaviorType.Numeric;
			entry.DecimalPlaces = 0;
			entry.DisallowNegatives = true;
		}

		// Field Metadata

		public static Dictionary<CylinderFieldType, CylinderFieldTypeModel> FieldTypeDictionary = new Dictionary<CylinderFieldType, CylinderFieldTypeModel>
		{
			[CylinderFieldType.TagId] = new CylinderFieldTypeModel
			{
				Prompt = "NEW TAG ID",
				PropertyBinding = "NewTagId",
				DoesVerifyOnSearch = true,
				MaxCharacters = CoreConstants.TagIdLength,
			},
			[CylinderFieldType.ManufacturersCode] = new CylinderFieldTypeModel
			{
				Prompt = "MFG CODE",
				PropertyBinding = "ManufacturerCode",
				DoesVerifyOnSearch = true,
				MaxCharacters = CoreConstants.ManufacturersCodeLength,
			},
			[CylinderFieldType.ManufacturersSerialNumber] = new CylinderFieldTypeModel
			{
				Prompt = "MFG SERIAL NUMBER",
				PropertyBinding = "ManufacturerSerialNumber",
				DoesVerifyOnSearch = true,
				MaxCharacters = CoreConstants.ManufacturersSerialNumberLength,
			},
			[CylinderFieldType.ManufacturersSerialNumberVerify] = new CylinderFieldTypeModel
			{
				Prompt = "VERIFY MFG SERIAL NUMBER",
				PropertyBinding = "VerifiedSerialNumber",
				DoesVerifyOnSearch = true,
				MaxCharacters = CoreConstants.ManufacturersSerialNumberLength,
			},
			[CylinderFieldType.SupplierPart] = new CylinderFieldTypeModel
			{
				Prompt = "ITEM",
				PropertyBinding = "SearchText",
				DoesVerifyOnSearch = true,
				DescriptorLabelBinding = "ItemDescription",
				MaxCharacters = CoreConstants.PartNumberLength + 3 + 1,
			},
			[CylinderFieldType.Location] = new CylinderFieldTypeModel
			{
				Prompt = "LOCATION",
				PropertyBinding = "Location",
				DoesVerifyOnSearch = true,
				MaxCharacters = CoreConstants.LocationLength,
			},
			[CylinderFieldType.WorkFlowState] = new CylinderFieldTypeModel
			{
				IsBindingOneWay = true,
				Prompt = "WORK FLOW STATE",
				PropertyBinding = "WorkFlowState",
				Placeholder = "Tap search icon to choose work flow state"
			},
			[CylinderFieldType.Truck] = new CylinderFieldTypeModel
			{
				Prompt = "TRUCK",
				PropertyBinding = "TruckNumber",
				Placeholder = "Tap search icon to choose a truck",
			},
			[CylinderFieldType.Customer] = new CylinderFieldTypeModel
			{
				Prompt = "CUSTOMER",
				PropertyBinding = "CustomerCode",
				DoesVerifyOnSearch = true,
				MaxCharacters = CoreConstants.CustomerCodeLength,
			},
			[CylinderFieldType.Vendor] = new CylinderFieldTypeModel
			{
				Prompt = "VENDOR",
				PropertyBinding = "VendorNumber",
				DoesVerifyOnSearch = true,
				DescriptorLabelBinding = "VendorName",
				MaxCharacters = CoreConstants.VendorLength,
				UsesValidatableObject = true,
			},
			[CylinderFieldType.LotNumber] = new CylinderFieldTypeModel
			{
				Prompt = "LOT NUMBER",
				PropertyBinding = "LotNumber",
				DoesVerifyOnUnfocus = true,
				MaxCharacters = CoreConstants.LotNumberLength,
			},
			[CylinderFieldType.LotNumberExpirationDate] = new CylinderFieldTypeModel
			{
				Prompt = "LOT EXPIRATION DATE",
				PropertyBinding = "LotExpirationDate",
				DoesVerifyOnUnfocus = true,
				Placeholder = "Enter in MMDDYY format",
			},
			[CylinderFieldType.DateSentToVendor] = new CylinderFieldTypeModel
			{
				Prompt = "DATE SENT TO VENDOR",
				PropertyBinding = "DateSentToVendor",
				DoesVerifyOnUnfocus = true,
				Placeholder = "Enter in MMDDYY format",
			},
			[CylinderFieldType.ShelfLifeDate] = new CylinderFieldTypeModel
			{
				Prompt = "SHELF LIFE DATE",
				PropertyBinding = "ShelfLifeDate",
				DoesVerifyOnUnfocus = true,
				Placeholder = "Enter in MMDDYY format",
				UsesValidatableObject = true,
			},
			[CylinderFieldType.ManufacturersDate] = new CylinderFieldTypeModel
			{
				Prompt = "MFG DATE",
				PropertyBinding = "ManufacturersDate",
				DoesVerifyOnUnfocus = true,
				Placeholder = "Enter in MMYY or MMYYYY format",
				UsesValidatableObject = true,
			},
			[CylinderFieldType.RetestDate] = new CylinderFieldTypeModel
			{
				Prompt = "NEXT RETEST DATE",
				PropertyBinding = "RetestDate",
				DoesVerifyOnUnfocus = true,
				Placeholder = "Enter in MMYY format",
				UsesValidatableObject = true,
			},
			[CylinderFieldType.DotNumber] = new CylinderFieldTypeModel
			{
				Prompt = "DOT NUMBER",
				PropertyBinding = "DotNumber",
				DoesVerifyOnUnfocus = true,
				UsesValidatableObject = true,
				MaxCharacters = 15,
			},
			[CylinderFieldType.Volume] = new CylinderFieldTypeModel
			{
				Prompt = "VOLUME",
				PropertyBinding = "Volume",
				DoesVerifyOnUnfocus = true
			},
			[CylinderFieldType.Exchange] = new CylinderFieldTypeModel
			{
				Prompt = "EXCHANGE",
				PropertyBinding = "IsExchange"
			},
			[CylinderFieldType.Plus] = new CylinderFieldTypeModel
			{
				Prompt = "PLUS",
				PropertyBinding = "IsPlus"
			},
			[CylinderFieldType.Ownership] = new CylinderFieldTypeModel
			{
				Prompt = "OWNERSHIP/OWNER",
				PropertyBinding = "Ownership"
			},
			[CylinderFieldType.Star] = new CylinderFieldTypeModel
			{
				Prompt = "STAR",
				PropertyBinding = "IsStar"
			},
			[CylinderFieldType.Quantity] = new CylinderFieldTypeModel
			{
				Prompt = "QUANTITY",
				DoesVerifyOnUnfocus = true,
				PropertyBinding = "Quantity",
			},
			[CylinderFieldType.ReceivingLocation] = new CylinderFieldTypeModel
			{
				Prompt = "RECEIVING LOCATION",
				PropertyBinding = "ReceivingLocation",
				Placeholder = "Tap search icon to choose location",
				UsesValidatableObject = true,
			},
			[CylinderFieldType.PurchaseOrderNumber] = new CylinderFieldTypeModel
			{
				Prompt = "PO NUMBER",
				PropertyBinding = "CylinderViewModel.Cylinder.CustomerPurchaseOrderNumber",
			},
			[CylinderFieldType.Notes] = new CylinderFieldTypeModel
			{
				Prompt = "NOTES",
				PropertyBinding = "CylinderViewModel.Cylinder.Description1",
			},
		};

	}
}
