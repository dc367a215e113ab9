/*
 * A white, margin-free content view that shows one TruckOrder and is rebuilt whenever the bindable
 * Order property changes. The change callback builds a fresh grid from the order and replaces
 * Content, so the existing layout is never edited in place. The grid holds the formatted order
 * number and a line with customer code and shipping name. Only when the order has lines does it
 * also hold an ITEMS caption and an OpenOrderLinesView over those lines, converted to order lines.
 */
using System.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.Tims.Models;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class TruckOrderView : ContentView
    {
        /// <summary>
        /// The default is null, and _OrderChanged is registered as the property-changed callback
        /// that rebuilds the content.
        /// </summary>
        public static readonly BindableProperty OrderProperty =
            BindableProperty.Create("Order", typeof(TruckOrder), typeof(TruckOrderView), default(TruckOrder), BindingMode.OneWay,
                null, _OrderChanged);

        public TruckOrderView()
        {
            BackgroundColor = AppColors.White;
            Margin = 0;
        }

        public TruckOrder Order
        {
            get => (TruckOrder)GetValue(OrderProperty);
            set => SetValue(OrderProperty, value);
        }

        /// <summary>
        /// Rows are added one at a time, each with an Auto-height definition, and the row counter
        /// is incremented before each use so it always equals RowDefinitions.Count minus one. For
        /// example, an order with lines fills rows 0 to 3, while one without lines fills only rows
        /// 0 and 1.
        /// </summary>
        public Grid BuildHeaderGrid(TruckOrder order)
        {
            // Create the grid - Add the rows as we add each component
            var grid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(),
                RowSpacing = 2,
                IsVisible = true,
                Margin = 0
            };

            // Starting at -1 means the first increment yields row 0.
            int row = -1;
            // Add the non-repeating row header
            row++;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.AddChild(new Label { Style = AppStyles.Size17BoldTextStyle, Text = order.FormattedOrderNumber }, rowIndex: row, columnIndex: 0);

            // Add the customer name and code
            row++;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.AddChild(
                new Label
                {
                    Text = $"{DataFormatter.FormatCustomerCode(order.CustomerCode)} - {order.ShippingName.NullTrim()}",
                    LineBreakMode = LineBreakMode.TailTruncation
                }, rowIndex: row, columnIndex: 0);

            //Add the Orders section title and order lines
            var orderLines = order.TruckOrderLines.Select(ModelTranslator.TranslateTruckOrderLineToOrderLine).ToList();
            if (orderLines.Any())
            {
                row++;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.AddChild(
                    new Label
                    {
                        Style = AppStyles.Size16TextStyle,
                        FontAttributes = FontAttributes.Italic,
                        Text = "ITEMS",
                        TextColor = AppColors.Gray,
                        Margin = new Thickness(0, 4, 0, 0)
                    }, rowIndex: row, columnIndex: 0);

                row++;
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.AddChild(new OpenOrderLinesView(orderLines)
                {
                    IsVisible = orderLines.Any(),
                    BackgroundColor = Color.Transparent,
                }, rowIndex: row, columnIndex: 0);
            }

            return grid;
        }

        #region Event Handlers

        private static void _OrderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is TruckOrderView view)) return;
            // A null or non-TruckOrder value returns here, leaving the previous content and
            // visibility in place. For example, setting Order to null keeps the last order on
            // screen.
            if (!(newValue is TruckOrder order)) return;
            var grid = view.BuildHeaderGrid(order);
            view.Content = grid;
            // The grid is always built with IsVisible true, so the view becomes visible after
            // every rebuild.
            view.IsVisible = grid.IsVisible;
        }
        #endregion
    }
}
