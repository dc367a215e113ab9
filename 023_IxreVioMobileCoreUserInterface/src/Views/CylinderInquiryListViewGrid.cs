/*
 * Lays out a read-only card for one cylinder inquiry as a single grid whose rows are rebuilt from
 * the bound view model. Assigning a non-null ViewModel fires the property-changed callback, which
 * calls Rebuild. Rebuild clears every child and row, then appends rows from top to bottom through
 * _AddRow and _AddSpanLabel, placing each new element in the last row added. Optional fields get a
 * row only when their text is non-blank, so the card's height follows the data. Each prompt/value
 * line is one label holding two spans built by _CreateFormattedString.
 */
using System;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    ///     Shows information for a CylinderInquiryViewModel in a Grid
    /// </summary>
    public class CylinderInquiryListViewGrid : ListViewGrid
    {
        /// <summary>
        /// Character count above which the comments line switches from tail truncation to word
        /// wrap. A 40-character comment wraps over several lines, while one of 29 characters or
        /// fewer stays on a single truncated line.
        /// </summary>
        private const int MAX_COMMENT_LENGTH = 29;
        // Row 1 - State,Days   DaysTransit

        // Row 2 - Barcode

        // Row 3 - Date/Time

        // Row 4 - MFG Code

        // Row 5 - Item # (Part,Location)

        // Row 6 - Name/Code

        // Row 7 - Vendor #/Name

        // Row 8 - Comments

        // Row 9 - UserName(Initials)

        // Row 10 - Device Type

        // Row 11 - Latitude, Longitude

        public static readonly BindableProperty ViewModelProperty =
            BindableProperty.Create("ViewModel", typeof(CylinderInquiryViewModel), typeof(CylinderInquiryListViewGrid),
                propertyChanged: _ViewModelChanged);

        /// <summary>
        ///     Default constructor
        /// </summary>
        public CylinderInquiryListViewGrid()
        {
            // Only one star-width column is defined here; Rebuild adds all the rows later.
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
            };
        }


        /// <summary>
        ///     The View Model setter/getter
        /// </summary>
        public CylinderInquiryViewModel ViewModel
        {
            // The getter and setter go through the bindable property, so bindings and the
            // _ViewModelChanged callback take effect on assignment.
            get => (CylinderInquiryViewModel) GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        ///     Builds the CylinderInquiryViewModel grid
        /// </summary>
        public void Rebuild()
        {
            // Expects ViewModel to be non-null, because every field below is read from it without
            // a check. Clearing children and rows first lets repeated calls replace the card
            // instead of stacking a second copy under it.
            Children.Clear();
            RowDefinitions.Clear();
            // A one-unit absolute row at the top acts as a thin spacer; a matching row is appended
            // at the very end.
            RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Absolute)});
            _AddRow();
            // State/Days Grid
            var stateDate = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)}
                },
                ColumnSpacing = 2,
                HorizontalOptions = LayoutOptions.Start
            };
            // The nested grid puts the state label in its star column and the days label in its
            // auto column, so the days sit directly to the right of the state text.
            stateDate.AddChild(new Label
            {
                Text = ViewModel.WorkflowState,
                Style = AppStyles.Size17TextStyle,
                TextColor = AppColors.BlueLight,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center
            }, 0, 0);
            stateDate.AddChild(new Label
            {
                Text = ViewModel.WorkflowDays,
                Style = AppStyles.Size17TextStyle,
                TextColor = AppColors.BlueLight,
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            }, 0, 1);
            // RowDefinitions.Count - 1 is the index of the row just added by _AddRow. The same
            // pattern places each element below, with the last two arguments spanning one row and
            // two columns.
            this.AddChild(stateDate, RowDefinitions.Count - 1, 0, 1, 2);
            _AddRow();
            // The barcode spans both columns of the new row. The date/time stack added next shares
            // that row and is aligned to the top right.
            this.AddChild(new Label
            {
                Text = ViewModel.Barcode,
                Style = AppStyles.Size17BoldTextStyle,
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.Center
            }, RowDefinitions.Count - 1, 0, 1, 2);

            this.AddChild(new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 2,
                Children =
                {
                    new Label
                    {
                        Text = ViewModel.LastTransactionDate,
                        Style = AppStyles.Size14TextStyle
                    },
                    new Label
                    {
                        Text = ViewModel.LastTransactionTime,
                        Style = AppStyles.Size14TextStyle
                    }
                }
            }, RowDefinitions.Count - 1, 1, 1, 1);
            // This adds an auto row that no element is placed in, because each _AddSpanLabel call
            // below appends its own row.
            _AddRow();
            _AddSpanLabel("MFG Serial #:", ViewModel.ManufacturerSerialNumber);
            // The serial number, item, user and source lines are always added, even when blank.
            // The code, customer, vendor and comments lines are skipped when null, empty or
            // whitespace, so they leave no empty row.
            if (!string.IsNullOrWhiteSpace(ViewModel.ManufacturerCode))
            {
                _AddSpanLabel("MFG Code:", ViewModel.ManufacturerCode);
            }

            _AddSpanLabel("Item:", ViewModel.SupplierPartLocation);
            if (!string.IsNullOrWhiteSpace(ViewModel.CustomerCodeAndName))
            {
                _AddSpanLabel("Customer:", ViewModel.CustomerCodeAndName, LineBreakMode.WordWrap);
            }

            if (!string.IsNullOrWhiteSpace(ViewModel.VendorNumberAndName))
            {
                _AddSpanLabel("Vendor:", ViewModel.VendorNumberAndName, LineBreakMode.WordWrap);
            }

            if (!string.IsNullOrWhiteSpace(ViewModel.Comments))
            {
                // Length is read only after the blank check, so Comments is known to be non-null
                // here.
                _AddSpanLabel("Comments:", ViewModel.Comments,
                    ViewModel.Comments.Length > MAX_COMMENT_LENGTH
                        ? LineBreakMode.WordWrap
                        : LineBreakMode.TailTruncation);
            }

            _AddSpanLabel("User:", ViewModel.UsernameAndInitials);
            _AddSpanLabel("Source:", ViewModel.SourceType);
            // The location block appears only when both coordinates are non-blank. If either
            // coordinate is missing, the whole block is hidden, including the map button.
            if (!string.IsNullOrWhiteSpace(ViewModel.Latitude) && !string.IsNullOrWhiteSpace(ViewModel.Longitude))
            {
                _AddRow();
                // Inner grid layout: the prompts sit in the first auto column, the values in the
                // star column, and the map icon in the last auto column, spanning both rows.
                var gridTwoColumn = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)}
                    },
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
                    },
                    RowSpacing = 0,
                    ColumnSpacing = 2
                };
                gridTwoColumn.AddChild(new Label
                {
                    Text = "Latitude:",
                    TextColor = AppColors.Gray,
                    FontSize = AppStyles.Size16TextSize
                }, 0, 0);
                gridTwoColumn.AddChild(new Label
                {
                    Text = "Longitude:",
                    TextColor = AppColors.Gray,
                    FontSize = AppStyles.Size16TextSize
                }, 1, 0);
                gridTwoColumn.AddChild(new Label
                {
                    Text = ViewModel.Latitude,
                    FontSize = AppStyles.Size16TextSize
                }, 0, 1);
                gridTwoColumn.AddChild(new Label
                {
                    Text = ViewModel.Longitude,
                    FontSize = AppStyles.Size16TextSize
                }, 1, 1);
                var mapImage = new ClickableSvgImageView
                {
                    SvgFileName = "MapPointBlue.svg",
                    ImageWidth = AppStyles.DeviceIconSize35,
                    ImageHeight = AppStyles.DeviceIconSize35,
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 5, 0),
                    VerticalOptions = LayoutOptions.Center
                };
                // The binding path resolves against the BindingContext the image inherits from
                // this grid, not against the ViewModel property. That context must expose
                // ViewLocationCommand for a tap to run anything.
                mapImage.SetBinding(ClickableSvgImageView.CommandProperty, "ViewLocationCommand");
                gridTwoColumn.AddChild(mapImage, 0, 2, 2);
                this.AddChild(gridTwoColumn, RowDefinitions.Count - 1, 0, 1, 2);
            }

            // Trailing one-unit spacer row that mirrors the one at the top.
            RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Absolute)});
        }

        private void _AddRow()
        {
            // Every content row is auto height, so it sizes to whatever is placed in it.
            RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
        }

        private void _AddSpanLabel(string promptText, string dataText)
        {
            // This default overload keeps the value on one line with tail truncation; callers opt
            // into wrapping per field.
            _AddSpanLabel(promptText, dataText, LineBreakMode.TailTruncation);
        }

        private void _AddSpanLabel(string promptText, string dataText, LineBreakMode lineBreakMode)
        {
            // Adds a fresh row and places one label in it spanning both columns, so the order of
            // calls is the order of lines on screen.
            _AddRow();
            this.AddChild(new Label {FormattedText = _CreateFormattedString(promptText, dataText), LineBreakMode = lineBreakMode},
                RowDefinitions.Count - 1, 0, 1, 2);
        }

        private FormattedString _CreateFormattedString(string promptText, string dataText)
        {
            // Builds "prompt value" as two spans of equal size: the prompt in gray with a trailing
            // space, then the value in black. For example, "User:" and "jd" give a gray "User: "
            // followed by a black "jd".
            return new FormattedString
            {
                Spans =
                {
                    new Span
                    {
                        Text = promptText + " ", ForegroundColor = AppColors.Gray,
                        FontSize = AppStyles.Size16TextSize
                    },
                    new Span
                    {
                        Text = dataText, FontSize = AppStyles.Size16TextSize, ForegroundColor = AppColors.Black
                    }
                }
            };
        }

        private static void _ViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // This static callback rebuilds only for a non-null new value, so setting ViewModel to
            // null leaves the previous card on screen.
            if (bindable is CylinderInquiryListViewGrid cylinderGrid && newValue != null)
            {
                cylinderGrid.Rebuild();
            }
        }
    }
}
