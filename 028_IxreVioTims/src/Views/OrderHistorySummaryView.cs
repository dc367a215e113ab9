/*
 * Builds a Xamarin.Forms order history summary in code from an OrderHistorySummaryViewModel: when
 * a non-null model is assigned to the bindable property, the change callback replaces the whole
 * Content with a vertical stack of four titled sections. Each section is a Grid filled from
 * OrderHistoryYearlyDatas, which pairs a summary type with totals keyed by year. The
 * year-over-year grids take their column headings from one type's years, fill one row per type in
 * year order, and end each row with a percentage comparing the earliest year's value with the
 * latest. The two last-year sections look up the year before the local clock's current year.
 * Nothing is cached; every assignment builds new views.
 */
using System;
using System.Linq;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    #region Class

    /// <summary>
    /// Order history summary view showing year over year sales and cylinder totals.
    /// </summary>
    public class OrderHistorySummaryView : ContentView
    {
        #region Bindable properties

        /// <summary>
        /// The view model for the order history summary view.
        /// </summary>
        public static readonly BindableProperty SummaryViewModelProperty =
            BindableProperty.Create(nameof(SummaryViewModel), typeof(OrderHistorySummaryViewModel), typeof(OrderHistorySummaryView),
                                    null, propertyChanged: _ViewModelChanged);

        #endregion

        #region Events

        /// <summary>
        /// Runs when SummaryViewModel changes and rebuilds the entire visual tree from the new
        /// model, so the view never updates piecemeal.
        /// </summary>
        private static void _ViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var summaryView = bindable as OrderHistorySummaryView;
            var historySummaryViewModel = newValue as OrderHistorySummaryViewModel;

            // A null model, or a bindable that is not this view, leaves the current Content as it
            // is rather than clearing it.
            if (historySummaryViewModel != null && summaryView != null)
            {
                summaryView.Content = summaryView.BuildViewStack(historySummaryViewModel);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// CLR wrapper over SummaryViewModelProperty; setting it, directly or through a binding, is
        /// what triggers the rebuild in _ViewModelChanged.
        /// </summary>
        public OrderHistorySummaryViewModel SummaryViewModel
        {
            get => (OrderHistorySummaryViewModel)GetValue(SummaryViewModelProperty);
            set => SetValue(SummaryViewModelProperty, value);
        }

        /// <summary>
        /// Lays out credit memo YoY totals: column 0 holds the type label, columns 1 and 2 hold one
        /// year each, and column 3 holds the YoY percentage, so the four defined columns fit
        /// exactly two years.
        /// </summary>
        public Grid BuildCreditMemoYoYGrid(OrderHistorySummaryViewModel viewModel)
        {
            var detailsGrid = new Grid
            {
                Margin = new Thickness(5, 0, 5, 0),
                ColumnSpacing = 0,
                RowSpacing = 4,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = GridLength.Auto},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition(),
                    new RowDefinition(),
                    new RowDefinition(),
                    new RowDefinition()
                }
            };

            // Row 0 gets the year headings, so data rows start at 1.
            _AddYearHeadersToGrid(detailsGrid, viewModel);

            var row = 1;

            // One row per summary type, in ascending enum order, so row order follows the enum
            // values and not the collection's own order.
            foreach (var yearlyData in viewModel.OrderHistoryYearlyDatas.OrderBy(data => data.Key))
            {
                detailsGrid.AddChild(new Label { Text = yearlyData.Key.ToDescription(), Style = AppStyles.Size15TextStyle }, row, 0);

                var column = 1;

                // With no year entries both values stay zero and the YoY cell shows 0% in black;
                // with a single year, thisYear stays zero and the cell shows a 100% drop.
                decimal previousYear = default;
                decimal thisYear = default;

                // Years ascend, so the first column holds the earliest year; every later column
                // overwrites thisYear, which ends up holding the latest year's value. With three
                // years, the middle one is shown but not compared.
                foreach (var yearlyTotal in yearlyData.Value.OrderBy(data => data.Key))
                {
                    if (column == 1)
                    {
                        previousYear = yearlyTotal.Value.CreditMemoTotalSaleYoY;
                    }
                    else
                    {
                        thisYear = yearlyTotal.Value.CreditMemoTotalSaleYoY;
                    }

                    detailsGrid.AddChild(new Label { Text = $"{yearlyTotal.Value.CreditMemoTotalSaleYoY:C}", Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand }, row, column);
                    ++column;
                }

                // column has advanced past the last year column, so the percentage lands
                // immediately to the right of the values.
                _AddYoYDataPointToGrid(detailsGrid, row, column, previousYear, thisYear);

                row++;
            }

            return detailsGrid;
        }

        /// <summary>
        /// Shows Gas cylinder ships, returns and volume as three fixed rows (1, 2, 3) under the
        /// same year headings, each ending in a YoY percentage.
        /// </summary>
        public Grid BuildCylinderGrid(OrderHistorySummaryViewModel viewModel)
        {
            var detailsGrid = new Grid
            {
                Margin = new Thickness(5, 0, 5, 0),
                ColumnSpacing = 0,
                RowSpacing = 4,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = GridLength.Auto},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition(),
                    new RowDefinition(),
                    new RowDefinition(),
                    new RowDefinition()
                }
            };

            // Headings are taken from whichever entry comes first, even if that entry is not Gas,
            // so columns line up only when every type has the same years.
            _AddYearHeadersToGrid(detailsGrid, viewModel);

            // Only the Gas entry feeds this grid; without one the grid shows headings only. The
            // same filter and loop repeat below for returns and volume, each writing into its own
            // row.
            foreach (var yearlyData in viewModel.OrderHistoryYearlyDatas.Where(data => data.Key == OrderHistorySummaryType.Gas))
            {
                detailsGrid.AddChild(new Label { Text = "Ships", Style = AppStyles.Size15TextStyle }, 1, 0);

                var column = 1;

                int previousYear = 0;
                int thisYear = 0;

                foreach (var yearlyTotal in yearlyData.Value.OrderBy(data => data.Key))
                {
                    if (column == 1)
                    {
                        previousYear = yearlyTotal.Value.CylinderShipsYoY;
                    }
                    else
                    {
                        thisYear = yearlyTotal.Value.CylinderShipsYoY;
                    }

                    detailsGrid.AddChild(new Label { Text = yearlyTotal.Value.CylinderShipsYoY.ToString("N0"), Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand }, 1, column);
                    ++column;
                }

                // The int values go through the int overload, which converts them to decimal
                // before the shared percentage logic runs.
                _AddYoYDataPointToGrid(detailsGrid, 1, column, previousYear, thisYear);
            }

            // Same loop as the ships row, reading CylinderReturnsYoY into row 2.
            foreach (var yearlyData in viewModel.OrderHistoryYearlyDatas.Where(data => data.Key == OrderHistorySummaryType.Gas))
            {
                detailsGrid.AddChild(new Label { Text = "Returns", Style = AppStyles.Size15TextStyle }, 2, 0);

                var column = 1;

                int previousYear = 0;
                int thisYear = 0;

                foreach (var yearlyTotal in yearlyData.Value.OrderBy(data => data.Key))
                {
                    if (column == 1)
                    {
                        previousYear = yearlyTotal.Value.CylinderReturnsYoY;
                    }
                    else
                    {
                        thisYear = yearlyTotal.Value.CylinderReturnsYoY;
                    }

                    detailsGrid.AddChild(new Label { Text = yearlyTotal.Value.CylinderReturnsYoY.ToString("N0"), Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand }, 2, column);
                    ++column;
                }

                _AddYoYDataPointToGrid(detailsGrid, 2, column, previousYear, thisYear);
            }

            // Same loop again, reading VolumeYoY into row 3.
            foreach (var yearlyData in viewModel.OrderHistoryYearlyDatas.Where(data => data.Key == OrderHistorySummaryType.Gas))
            {
                detailsGrid.AddChild(new Label { Text = "Volume", Style = AppStyles.Size15TextStyle }, 3, 0);

                var column = 1;

                int previousYear = 0;
                int thisYear = 0;

                foreach (var yearlyTotal in yearlyData.Value.OrderBy(data => data.Key))
                {
                    if (column == 1)
                    {
                        previousYear = yearlyTotal.Value.VolumeYoY;
                    }
                    else
                    {
                        thisYear = yearlyTotal.Value.VolumeYoY;
                    }

                    detailsGrid.AddChild(new Label { Text = yearlyTotal.Value.VolumeYoY.ToString("N0"), Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand }, 3, column);
                    ++column;
                }

                _AddYoYDataPointToGrid(detailsGrid, 3, column, previousYear, thisYear);
            }

            return detailsGrid;
        }

        /// <summary>
        /// Shows last year's sales and credit memo totals per type in three columns (label, Sales,
        /// Credits), with no YoY comparison.
        /// </summary>
        public Grid BuildLastYearSummaryGrid(OrderHistorySummaryViewModel viewModel)
        {
            var detailsGrid = new Grid
            {
                Margin = new Thickness(5, 0, 5, 0),
                ColumnSpacing = 0,
                RowSpacing = 4,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = GridLength.Auto},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition(),
                    new RowDefinition(),
                    new RowDefinition(),
                    new RowDefinition()
                }
            };

            // Column headings go in row 0; column 0 of that row stays empty above the type labels.
            detailsGrid.AddChild(new Label { Text = "Sales", TextColor = AppColors.Gray, Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand }, 0, 1);
            detailsGrid.AddChild(new Label { Text = "Credits", TextColor = AppColors.Gray, Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand }, 0, 2);

            var row = 1;

            foreach (var yearlyData in viewModel.OrderHistoryYearlyDatas.OrderBy(data => data.Key))
            {
                // Every type must have an entry for the year before the current one on the device
                // clock; First throws InvalidOperationException if any type lacks it, and the
                // whole view build fails with it.
                var lastYearData = yearlyData.Value.First(data => data.Key == DateTime.Now.AddYears(-1).Year);
                // Interpolating the enum uses its ToString name, not the ToDescription text that
                // the YoY grids show.
                detailsGrid.AddChild(new Label { Text = $"{yearlyData.Key}", Style = AppStyles.Size15TextStyle }, row, 0);
                // Gross TotalSale is shown here as is; credits get their own column rather than
                // being subtracted as in BuildSummaryGrid.
                detailsGrid.AddChild(new Label { Text = $"{lastYearData.Value.TotalSale:C}", Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand }, row, 1);
                detailsGrid.AddChild(new Label { Text = $"{lastYearData.Value.CreditMemoTotalSale:C}", Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand }, row, 2);

                row++;
            }

            return detailsGrid;
        }

        /// <summary>
        /// Shows last year's Gas cylinder ships, returns and volume as a single line of three
        /// labels inside a one-row grid.
        /// </summary>
        public Grid BuildLastYearSummaryGridCylinders(OrderHistorySummaryViewModel viewModel)
        {
            var detailsGrid = new Grid
            {
                Margin = new Thickness(5, 0, 5, 0),
                ColumnSpacing = 0,
                RowSpacing = 4,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition()
                }
            };

            // These stay zero when no Gas entry exists, so the labels then read 0.
            var cylinderShips = 0;
            var cylinderReturns = 0;
            var volume = 0;

            foreach (var yearlyData in viewModel.OrderHistoryYearlyDatas.OrderBy(data => data.Key))
            {
                // The lookup runs for every type, not just Gas, so a type missing last year's
                // entry throws even though its values are never used.
                var lastYearData = yearlyData.Value.First(data => data.Key == DateTime.Now.AddYears(-1).Year);

                if (yearlyData.Key == OrderHistorySummaryType.Gas)
                {
                    cylinderShips = lastYearData.Value.CylinderShips;
                    cylinderReturns = lastYearData.Value.CylinderReturns;
                    volume = lastYearData.Value.Volume;
                }
            }

            // The Start, Center and End expand options spread the three labels across the width:
            // left, middle and right.
            var stackLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            stackLayout.Children.Add(new Label { Text = $"Ships: {cylinderShips:N0}", Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.StartAndExpand });
            stackLayout.Children.Add(new Label { Text = $"Returns: {cylinderReturns:N0}", Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.CenterAndExpand });
            stackLayout.Children.Add(new Label { Text = $"Volume: {volume:N0}", Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand });

            detailsGrid.AddChild(stackLayout, 0, 0);

            return detailsGrid;
        }

        /// <summary>
        /// Builds the main sales grid: for each type and year it shows net sales (YoY total minus
        /// credits), then the YoY percentage between the earliest and latest years.
        /// </summary>
        public Grid BuildSummaryGrid(OrderHistorySummaryViewModel viewModel)
        {
            var detailsGrid = new Grid
            {
                Margin = new Thickness(5, 0, 5, 0),
                ColumnSpacing = 0,
                RowSpacing = 4,
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = GridLength.Auto},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition(),
                    new RowDefinition(),
                    new RowDefinition(),
                    new RowDefinition()
                }
            };

            _AddYearHeadersToGrid(detailsGrid, viewModel);

            var row = 1;

            // Rows follow ascending enum order, as in the other YoY grids.
            foreach (var yearlyData in viewModel.OrderHistoryYearlyDatas.OrderBy(data => data.Key))
            {
                // A type whose underlying value is 99999 gets the bold style, both on its label
                // here and on its values below.
                detailsGrid.AddChild(new Label { Text = yearlyData.Key.ToDescription(), Style = (int)yearlyData.Key == 99999 ? AppStyles.Size15BoldTextStyle : AppStyles.Size15TextStyle }, row, 0);

                var column = 1;

                decimal previousYear = default;
                decimal thisYear = default;

                foreach (var yearlyTotal in yearlyData.Value.OrderBy(data => data.Key))
                {
                    // The absolute value means credits always reduce the figure, whatever sign
                    // they are stored with: a total of 1000 with credits of -150 or of 150 both
                    // show 850.
                    var totalSale = yearlyTotal.Value.TotalSaleYoY - Math.Abs(yearlyTotal.Value.CreditMemoTotalSaleYoY);
                    if (column == 1)
                    {
                        previousYear = (decimal)totalSale;
                    }
                    else
                    {
                        thisYear = (decimal)totalSale;
                    }

                    detailsGrid.AddChild(new Label { Text = $"{totalSale:C}", Style = (int)yearlyData.Key == 99999 ? AppStyles.Size15BoldTextStyle : AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand }, row, column);
                    ++column;
                }

                // Compares the net figures, so the percentage reflects sales after credits.
                _AddYoYDataPointToGrid(detailsGrid, row, column, previousYear, thisYear);

                row++;
            }

            return detailsGrid;
        }

        /// <summary>
        /// Assembles the four sections in a fixed order, each titled by a divider header with an
        /// 8-unit top margin; the view model callback assigns the result to Content.
        /// </summary>
        public StackLayout BuildViewStack(OrderHistorySummaryViewModel viewModel)
        {
            var stack = new StackLayout { Spacing = 0 };

            // The two YoY sections come first, then the two last-year sections.
            stack.Children.Add(_BuildHeaderGrid("SALES: YEAR OVER YEAR SUMMARY", 8));

            stack.Children.Add(BuildSummaryGrid(viewModel));

            stack.Children.Add(_BuildHeaderGrid("CYLINDERS: YEAR OVER YEAR SUMMARY", 8));

            stack.Children.Add(BuildCylinderGrid(viewModel));

            // The title year is computed the same way as the lookups in the last-year grids, so
            // the heading matches the data shown under it.
            stack.Children.Add(_BuildHeaderGrid($"SALES: {DateTime.Now.AddYears(-1).Year} SUMMARY", 8));

            stack.Children.Add(BuildLastYearSummaryGrid(viewModel));

            stack.Children.Add(_BuildHeaderGrid($"CYLINDERS/VOL: {DateTime.Now.AddYears(-1).Year} SUMMARY", 8));

            stack.Children.Add(BuildLastYearSummaryGridCylinders(viewModel));

            return stack;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Writes one gray heading per year in row 0, starting at column 1, then a YoY heading in
        /// the next free column, matching where the data rows put their percentage.
        /// </summary>
        private static void _AddYearHeadersToGrid(Grid grid, OrderHistorySummaryViewModel viewModel)
        {
            // First throws on an empty collection, and no grid can be built without at least one
            // type.
            var headerData = viewModel.OrderHistoryYearlyDatas.First();

            var column = 1;

            // Sorted by year so the headings line up with the year-ordered values in the data
            // rows.
            foreach (var row in headerData.Value.OrderBy(data => data.Key))
            {
                grid.AddChild(new Label { Text = row.Key.ToString(), TextColor = AppColors.Gray, Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand }, 0, column);
                ++column;
            }

            grid.AddChild(new Label { Text = "YoY", TextColor = AppColors.Gray, Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand }, 0, column);
        }

        /// <summary>
        /// Formats the change from lastYearTotal to thisYearTotal as a signed percentage: green
        /// with + for a rise, red with - for a fall, black and unsigned when they are equal.
        /// </summary>
        private static void _AddYoYDataPointToGrid(Grid dataGrid, int row, int column, decimal lastYearTotal, decimal thisYearTotal)
        {
            decimal difference;

            // Equal values give 0 before any division, so two zero totals never divide by zero.
            if (lastYearTotal == thisYearTotal)
            {
                difference = default;
            }
            else if (lastYearTotal != default)
            {
                // The ratio is made absolute because the sign comes from comparing the totals; for
                // example, last -100 and this -50 give a ratio of -0.5, shown as +50% because -50
                // is greater.
                difference = Math.Abs((thisYearTotal - lastYearTotal) / lastYearTotal);
            }
            else
            {
                // A change from zero has no defined ratio, so it is shown as 100%: last 0 and this
                // 40 give +100%.
                difference = 1;
            }

            // Turns the ratio into a percentage: last 200 and this 250 give 0.25, then 25, shown
            // as +25%.
            difference *= (decimal)100;

            // Math.Round on a decimal rounds midpoints to even by default, and the number is
            // printed with culture-specific formatting but no fixed decimal places.
            dataGrid.AddChild(new Label { Text = $"{(thisYearTotal == lastYearTotal ? string.Empty : thisYearTotal > lastYearTotal ? "+" : "-")}{Math.Round(difference, 2)}%", TextColor = thisYearTotal == lastYearTotal ? AppColors.Black : thisYearTotal > lastYearTotal ? Color.Green : AppColors.Red, Style = AppStyles.Size15TextStyle, HorizontalOptions = LayoutOptions.EndAndExpand }, row, column);
        }

        /// <summary>
        /// Lets the cylinder rows reuse the decimal formatting; the conversion from int to decimal
        /// is exact.
        /// </summary>
        private static void _AddYoYDataPointToGrid(Grid dataGrid, int row, int column, int lastYearTotal, int thisYearTotal)
        {
            _AddYoYDataPointToGrid(dataGrid, row, column, Convert.ToDecimal(lastYearTotal), Convert.ToDecimal(thisYearTotal));
        }

        /// <summary>
        /// Builds a section title: the text in an auto-width column between two star-width columns
        /// holding 1-unit gray lines, with 2-unit spacer columns on either side of the text.
        /// </summary>
        private static Grid _BuildHeaderGrid(string headerText, int topMargin)
        {
            var labelYear = new Label { Style = AppStyles.Size14TextStyle, TextColor = AppColors.Gray, Text = headerText, VerticalOptions = LayoutOptions.Center };

            // topMargin sets the space above the title; the 5-unit bottom margin separates it from
            // the grid that follows.
            var gridInner = new Grid
            {
                Margin = new Thickness(0, topMargin, 0, 5),
                RowSpacing = 0,
                RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(2) },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(2) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            // Each line is centered vertically, so it lines up with the middle of the title text.
            gridInner.AddChild(new BoxView { HeightRequest = 1, VerticalOptions = LayoutOptions.CenterAndExpand, Color = AppColors.Gray }, 1, 0);
            gridInner.AddChild(labelYear, 1, 2);
            gridInner.AddChild(new BoxView { HeightRequest = 1, VerticalOptions = LayoutOptions.CenterAndExpand, Color = AppColors.Gray }, 1, 4);

            return gridInner;
        }

        #endregion
    }

    #endregion
}
