/*
 * Renders a bindable list of order-line view models as a vertical stack of sections, one for
 * current hardgood lines and one for current gas (cylinder) lines. Setting Lines fires a
 * property-changed callback that replaces the view's whole Content with a freshly built layout, so
 * rows are never updated in place. Each section is a grid whose first row holds a centered header
 * with a gray rule on either side. Below the header comes one item per line, created by
 * OrderLineListItemFactory, with alternating background colors.
 */
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Order;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class OrderLinesList : ContentView
    {
        /// <summary>
        /// Number of columns in each section grid; every line item spans all of them so it takes
        /// the full width.
        /// </summary>
        private const int COLUMN_COUNT = 3;

        /// <summary>
        /// Defaults to null with one-way binding; _LinesChanged runs whenever the value changes.
        /// </summary>
        public static readonly BindableProperty LinesProperty =
            BindableProperty.Create("Lines", typeof(List<IOrderLineViewModel>), typeof(OrderLinesList), null,
                BindingMode.OneWay, null, _LinesChanged);

        public List<IOrderLineViewModel> Lines
        {
            get => (List<IOrderLineViewModel>) GetValue(LinesProperty);
            set => SetValue(LinesProperty, value);
        }

        /// <summary>
        /// Lines whose IsCurrent is false, or whose item type is neither Hardgood nor Gas, are
        /// dropped and never shown. A section with no lines is left out entirely, so an empty or
        /// fully filtered list yields an empty StackLayout.
        /// </summary>
        public View BuildView(List<IOrderLineViewModel> orderLinesList)
        {
            var hardgoodsLines = orderLinesList.Where(line =>
                line.OrderLine.ItemType == ItemType.Hardgood && line.OrderLine.IsCurrent()).ToList();
            var cylinderLines = orderLinesList.Where(line =>
                    line.OrderLine.ItemType == ItemType.Gas && line.OrderLine.IsCurrent())
                .ToList();

            var mainStackLayout = new StackLayout {Spacing = 0};

            if (hardgoodsLines.Any())
            {
                var lines = _BuildNewLineTypeGrid(ItemType.Hardgood);
                // Because the counter starts at 2, the colors alternate starting with white: the
                // first line (2 % 2 == 0) is White, the second (3) is GrayVeryLight, and the third
                // is White again.
                var indexCounter = 2;
                foreach (var line in hardgoodsLines.Select(OrderLineListItemFactory.CreateOrderLineListItem))
                {
                    line.BackgroundColor = indexCounter % 2 == 1 ? AppColors.GrayVeryLight : AppColors.White;
                    // Each line adds one auto-height row definition to the grid, which already
                    // holds one row for the header.
                    lines.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                    lines.AddChild(line, indexCounter, 0, 1, COLUMN_COUNT);
                    indexCounter++;
                }

                mainStackLayout.Children.Add(lines);
            }

            // Built the same way as the hardgood section, so the cylinder section restarts its
            // color alternation with white.
            if (cylinderLines.Any())
            {
                var lines = _BuildNewLineTypeGrid(ItemType.Gas);
                var row = 2;
                foreach (var line in cylinderLines.Select(OrderLineListItemFactory.CreateOrderLineListItem))
                {
                    line.BackgroundColor = row % 2 == 1 ? AppColors.GrayVeryLight : AppColors.White;
                    lines.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    lines.AddChild(line, row, 0, 1, COLUMN_COUNT);
                    row++;
                }

                mainStackLayout.Children.Add(lines);
            }


            return mainStackLayout;
        }

        /// <summary>
        /// The label sits in the auto-width middle column, and 2-unit columns keep it off the
        /// rules. The two star columns share the leftover width equally, so the 1-high gray
        /// BoxViews draw a line of equal length on each side of the centered title.
        /// </summary>
        private static Grid _BuildHeaderGrid(string headerText)
        {
            Label headerLabel = new Label
            {
                Style = AppStyles.Size14TextStyle,
                TextColor = AppColors.Gray,
                Text = headerText,
                VerticalOptions = LayoutOptions.Center
            };

            Grid headerGrid = new Grid
            {
                RowSpacing = 0,
                Margin = new Thickness(0, 0, 0, 0),
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = GridLength.Auto}
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(2, GridUnitType.Absolute)},
                    new ColumnDefinition {Width = GridLength.Auto},
                    new ColumnDefinition {Width = new GridLength(2, GridUnitType.Absolute)},
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                }
            };

            headerGrid.AddChild(new BoxView {HeightRequest = 1, VerticalOptions = LayoutOptions.CenterAndExpand, Color = AppColors.Gray},
                1, 0);
            headerGrid.AddChild(headerLabel, 1, 2);
            headerGrid.AddChild(new BoxView {HeightRequest = 1, VerticalOptions = LayoutOptions.CenterAndExpand, Color = AppColors.Gray},
                1, 4);

            return headerGrid;
        }

        /// <summary>
        /// The columns are star, a 5-unit gap, and auto, and the header spans all three. BuildView
        /// passes only Hardgood and Gas, so the "OTHER" text is not reached from there.
        /// </summary>
        private static Grid _BuildNewLineTypeGrid(ItemType itemType)
        {
            var mainGrid = new Grid {Margin = new Thickness(0, 5, 0, 0)};

            mainGrid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(5, GridUnitType.Absolute)},
                new ColumnDefinition {Width = GridLength.Auto},
            };

            mainGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition {Height = GridLength.Auto}
            };

            mainGrid.AddChild(_BuildHeaderGrid(itemType == ItemType.Hardgood ?
                "HARDGOODS" : itemType == ItemType.Gas ? "CYLINDERS" : "OTHER"), 0, 0, 1, 3);

            return mainGrid;
        }

        /// <summary>
        /// A static callback, as BindableProperty requires. A null or non-list new value leaves the
        /// existing Content unchanged.
        /// </summary>
        private static void _LinesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is OrderLinesList thisOrderLinesList && newValue is List<IOrderLineViewModel> items)
            {
                thisOrderLinesList.Content = thisOrderLinesList.BuildView(items);
            }
        }
    }
}
