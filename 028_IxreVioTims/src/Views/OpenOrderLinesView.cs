/*
 * Renders an order's lines as a two-column grid, with supplier, part and location text on the left
 * and quantity on the right, capped at five displayed lines. BuildLineGrid sorts the top-level
 * lines and places each kit's component lines directly after it. It calls _AddLine for each line,
 * which appends one to three rows and advances the shared row counter. Setting the bindable Order
 * property triggers _LinesChanged, which rebuilds the grid and replaces the view's Content. The
 * line-list constructor builds the grid directly instead.
 */
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using Grid = Xamarin.Forms.Grid;

namespace IxreVio.Tims.Views
{
     public class OpenOrderLinesView : ContentView
     {

        #region Binding Properties

        /// <summary>
        /// The property-changed callback _LinesChanged rebuilds the whole grid every time a new
        /// Order is assigned.
        /// </summary>
        public static readonly BindableProperty OrderProperty = BindableProperty.Create(
            nameof(Order),
            typeof(Order),
            typeof(OpenOrderLinesView),
            null,
            BindingMode.TwoWay,
            null,
            _LinesChanged);

        #endregion

        #region Private Fields

        Grid mLinesGrid;
        
        /// <summary>
        /// The cap counts kit components as well as top-level lines.
        /// </summary>
        const int MAX_LINES = 5;
        
        /// <summary>
        /// Index of the last grid row added; BuildLineGrid resets it to -1 so that the first
        /// increment lands on row 0.
        /// </summary>
        int mRowCount;
        /// <summary>
        /// Total lines in the list, components and lines beyond the cap included, which _AddLine
        /// compares against to detect the last line.
        /// </summary>
        int mTotalLineCount;

        #endregion

        #region Lazy Dependencies
        readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
         #endregion

        #region Constructor

        public OpenOrderLinesView()
        {
            BackgroundColor = AppColors.White;
        }

        public OpenOrderLinesView(List<OrderLine> lines) : this()
        {
            var lineGrid = BuildLineGrid(lines);

            Content = lineGrid;
        }

        #endregion

        #region Public Properties

        public Order Order
        {
            get => (Order)GetValue(OrderProperty);
            set => SetValue(OrderProperty, value);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a new grid on each call and replaces the previous mLinesGrid, with column 0
        /// taking the remaining width and column 1 sized to the quantity text.
        /// </summary>
        public Grid BuildLineGrid(List<OrderLine> linesList)
        {
            mLinesGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(),
                ColumnDefinitions = new ColumnDefinitionCollection(),
                RowSpacing = 0
            };

            mLinesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            mLinesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            mTotalLineCount = linesList.Count;
            mRowCount = -1;
            var lineCount = 0;
            // Top-level lines are ordered by the item type's sort key and then by line number;
            // components are excluded here and come in only under their kit.
            foreach (var orderLine in from line in linesList orderby line.ItemType.ItemTypeToOrderLineSortDirection(), line.LineNumber where line.AssemblyType != AssemblyType.Component select line)
            {
                lineCount++;
                if (lineCount > MAX_LINES)
                    break;
                _AddLine(orderLine, lineCount);

                // See if this line is a assembly
                if (orderLine.AssemblyType != AssemblyType.Kit)
                    continue;

                // We have a assembly
                foreach (var assemblyLine in from line
                     in linesList
                    where line.AssemblyType == AssemblyType.Component && line.ComponentTieLine.Matches(orderLine.LineNumber)
                    orderby line.LineNumber
                    select line)
                {
                    // Components are matched to the kit through ComponentTieLine and shown in
                    // line-number order, and they share the same five-line cap.
                    lineCount++;
                    if (lineCount > MAX_LINES)
                        break;
                    _AddLine(assemblyLine, lineCount);
                }
            }

            // The counter only goes past five when a sixth line was reached, so exactly five lines
            // show no "more..." row.
            if (lineCount > MAX_LINES)
            {
                mRowCount++;
                mLinesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mLinesGrid.AddChild(new Label { Text = "more...", Style = AppStyles.Size16TextStyle,  TextColor = AppColors.GrayVeryLight, FontAttributes = FontAttributes.Italic}, mRowCount, 0);
            }


            // An empty list yields an empty grid that is hidden.
            mLinesGrid.IsVisible = linesList.Any();

            return mLinesGrid;
        }


        /// <summary>
        /// Appends a main row, then optionally a description row and a customer-owned row; both of
        /// the optional rows span both columns.
        /// </summary>
        void _AddLine(OrderLine orderLine, int lineCount)
        {
            mRowCount++;
            mLinesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var supplierPartLabel = new Label
            {
                Text = DataFormatter.FormatSupplierPartLocationParens(orderLine.Supplier, orderLine.Part, orderLine.Location),
                Style = AppStyles.Size16TextStyle
            };

            // Component lines are indented and prefixed with an arrow icon to show they belong to
            // the kit above them.
            if (orderLine.AssemblyType == AssemblyType.Component)
            {
                var image = new SvgImageAdvanced
                {
                    HeightRequest = AppStyles.DeviceIconSize15,
                    WidthRequest = AppStyles.DeviceIconSize15,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    SvgFileName = "SubItemRightArrow.svg"
                };
                var stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                    {
                        image,
                        supplierPartLabel
                    }
                };
                mLinesGrid.AddChild(stackLayout, mRowCount, 0);
                stackLayout.Margin = new Thickness(10, 0, 0, 0);
            }
            else
            {
                mLinesGrid.AddChild(supplierPartLabel, mRowCount, 0);
            }

            mLinesGrid.AddChild(new Label
            {
                Text = "Qty: " +
                       orderLine.QuantityOrdered.ToString(orderLine.DecimalsInQuantity),
                Style = AppStyles.Size16TextStyle,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 5, 0)
            }, mRowCount, 1);

            // True only when this line's display position equals the total line count; it removes
            // the 5-unit bottom spacing after the last line.
            var atEnd = lineCount == mTotalLineCount;

            var doDisplayCustomerOwnedCylinderMessage = StaticConfiguration.Order.DoDisplayCustomerOwnedCylinder && orderLine.IsCustomerOwned;

            // The bottom margin is 0 when the customer-owned row follows, because that row carries
            // the spacing instead, or when this is the last line; otherwise it is 5. The left
            // indent is 30 for components and 10 otherwise.
            if (!string.IsNullOrEmpty(orderLine.Description1.NullTrim()))
            {
                mRowCount++;
                mLinesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mLinesGrid.AddChild(new Label
                {
                    Text = orderLine.Description1.NullTrim(),
                    Style = AppStyles.Size14TextStyle,
                    Margin = new Thickness(orderLine.AssemblyType == AssemblyType.Component ? 30 : 10, 0, 0, doDisplayCustomerOwnedCylinderMessage ? 0 : atEnd ? 0 : 5),
                    FontAttributes = FontAttributes.Italic
                }, mRowCount, 0, 1, 2);
            }

            if (doDisplayCustomerOwnedCylinderMessage)
            {
                mRowCount++;
                mLinesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                mLinesGrid.AddChild(new Label
                {
                    Text = "(CUSTOMER OWNED)",
                    Style = AppStyles.Size12TextStyle,
                    TextColor = Color.Green,
                    Margin = new Thickness(10, 0, 0, atEnd ? 0 :  5),
                    FontAttributes = FontAttributes.Italic
                }, mRowCount, 0, 1, 2);
            }


        }

        #endregion
 
        #region Binding Processing

        /// <summary>
        /// Ignores a null or non-Order new value and leaves the current content as it is; otherwise
        /// it rebuilds the grid from the order's OrderLines.
        /// </summary>
        static void _LinesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var orderLinesView = bindable as OpenOrderLinesView;

            if (!(newValue is Order newOrder) || orderLinesView == null)
                return;

            orderLinesView.Content = orderLinesView.BuildLineGrid(newOrder.OrderLines);

        }

        #endregion
        
        #region Public Properties

        /// <summary>
        /// Resolved through LazyDependency, so the settings are obtained on first access rather
        /// than at construction.
        /// </summary>
        protected ILocalSettings LocalSettings => mLocalSettings.Value;
        #endregion
  }
}
