/*
 * Renders an order as a stacked header inside a content view: setting the bindable Order property
 * triggers a change callback that builds a fresh grid and swaps it in as the view's content. The
 * grid holds the order number, a row of dates, one row for each non-blank purchase order, gas
 * purchase order or release number, and finally the order lines view. Label and value pairs come
 * from a shared helper that stacks a prompt above its value and colours the two together.
 */
using System.Linq;

using IxreVio.MobileCore.Models.Extensions;

using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.Tims.Models;

using Xamarin.Forms;


namespace IxreVio.Tims.Views
{
    #region Class --- OpenOrderView ---

    public class OpenOrderView : ContentView
    {
        #region Constructors

        public OpenOrderView()
        {
            BackgroundColor = AppColors.White;
            Margin = new Thickness( 0 );
        }

        #endregion

        #region BindableProperty

        #region BindableProperty: Order

        /// <summary>
        /// One-way bindable property whose change callback rebuilds the whole content; its default
        /// is null, so nothing is built until an order is set.
        /// </summary>
        public static readonly BindableProperty OrderProperty =
            BindableProperty.Create("Order",
                                    typeof( Order ),
                                    typeof( OpenOrderView ),
                                    null,
                                    BindingMode.OneWay,
                                    propertyChanged: _OrderChanged);

        public Order Order
        {
            get { return (Order)GetValue(OrderProperty); }
            set { SetValue(OrderProperty, value); }
        }

        #endregion

        #endregion

        #region Public Methods and Functions

        /// <summary>
        /// Builds the grid top to bottom, keeping orderViewRowCount equal to the index of the last
        /// row added. Each optional field increments it before adding its own auto-height row, so
        /// rows stay contiguous with no gaps. For example, an order with only a P/O uses row 0 for
        /// the number, 1 for the dates, 2 for the P/O and 3 for the lines.
        /// </summary>
        public Grid BuildHeaderGrid( Order order )
        {
            Grid openOrderGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection(),
                RowSpacing = 2,
                IsVisible = true,
                Margin = new Thickness( 0 )
            };

            int orderViewRowCount = 0;

            openOrderGrid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );

            openOrderGrid.AddChild( new Label { Style = AppStyles.Size17BoldTextStyle, Text = order.FormattedOrderNumber, }, rowIndex: orderViewRowCount );

            orderViewRowCount++;

            openOrderGrid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );

            // The star column in the middle takes the leftover width, pushing the first date stack
            // to the left edge and the second to the right edge; nothing is placed in the middle
            // column.
            Grid orderDatesGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star ) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            // Computed once so the Expired label text and its red colour always agree.
            bool isExpiredQuote = order.IsExpiredQuote();

            orderDatesGrid.AddChild( _StandardDisplayStack( ( Order.IsQuote ? "Created" : "Order" ) + ":", order.FormattedOrderDate, 4 ), columnIndex: 0 );
            // Quotes show the expiry date, and any other order shows the ship date. A quote with no
            // expiration date shows an empty date, as an order with no ship date does.
            orderDatesGrid.AddChild( _StandardDisplayStack( ( Order.IsQuote ? ( isExpiredQuote ? "Expired" : "Expires" ) : "Ship" ) + ":",
             order.IsQuote ? order.QuoteExpirationDate?.ToString( "d" ) : order.FormattedShipDate, 4, isExpiredQuote ? AppColors.Red : AppColors.Gray ), columnIndex: 2 );

            openOrderGrid.AddChild( orderDatesGrid, rowIndex: orderViewRowCount );

            // A field that is null or blank after NullTrim gets no row at all, so the following
            // rows move up.
            if ( !string.IsNullOrEmpty( order.PurchaseOrder.NullTrim() ) )
            {
                orderViewRowCount++;

                openOrderGrid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );
                openOrderGrid.AddChild( _StandardDisplayStack( "P/O:", order.PurchaseOrder, 4 ), rowIndex: orderViewRowCount );

                IsVisible = true;
            }

            if ( !string.IsNullOrEmpty( order.GasPurchaseOrder.NullTrim() ) )
            {
                orderViewRowCount++;
                openOrderGrid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );

                openOrderGrid.AddChild( _StandardDisplayStack( "Gas P/O:", order.GasPurchaseOrder, 4 ), rowIndex: orderViewRowCount );
                IsVisible = true;
            }

            if ( !string.IsNullOrEmpty( order.ReleaseNumber.NullTrim() ) )
            {
                orderViewRowCount++;
                openOrderGrid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );

                openOrderGrid.AddChild( _StandardDisplayStack( "Release number:", order.ReleaseNumber, 4 ), rowIndex: orderViewRowCount );

                IsVisible = true;
            }

            orderViewRowCount++;
            openOrderGrid.RowDefinitions.Add( new RowDefinition { Height = GridLength.Auto } );

            // The lines view is always added in the last row but hidden when the order has no
            // lines.
            openOrderGrid.AddChild( new OpenOrderLinesView( order.OrderLines ) {IsVisible = order.OrderLines.Any(), BackgroundColor = Color.Transparent},
                rowIndex: orderViewRowCount, columnIndex: 0 );

            return openOrderGrid;
        }

        #endregion


        #region Private and Protected Methods and Functions

        /// <summary>
        /// Runs after Order changes. If the new value is null or the bindable is not an
        /// OpenOrderView, the previous content is left in place; otherwise the view is rebuilt from
        /// scratch and the old grid is discarded.
        /// </summary>
        private static void _OrderChanged( BindableObject bindable, object oldValue, object newValue )
        {
            var openOrderView = bindable as OpenOrderView;
            var order = newValue as Order;

            if ( ( order != null ) && ( openOrderView != null ) )
            {
                var orderViewGrid = openOrderView.BuildHeaderGrid( order );

                openOrderView.Content = orderViewGrid;
                // The grid is created with IsVisible set to true, so this makes the view visible
                // whenever an order is built.
                openOrderView.IsVisible = orderViewGrid.IsVisible;
            }
        }

        /// <summary>
        /// Overload for ordinary fields: a gray prompt over a black value.
        /// </summary>
        private static StackLayout _StandardDisplayStack( string prompt, string field, int spacing ) =>
         _StandardDisplayStack( prompt, field, spacing, AppColors.Gray );

        /// <summary>
        /// Stacks the prompt above the value with the given spacing. Only red carries through to
        /// the value label; any other colour gives a black value. So an expired quote shows both
        /// lines in red, while every other pair shows a coloured prompt over a black value.
        /// </summary>
        private static StackLayout _StandardDisplayStack( string prompt, string field, int spacing, Color textColor ) =>
         new StackLayout
         {
             Spacing = spacing,
             Children =
                        {
                            new Label { Text = prompt, Style = AppStyles.Size16TextStyle, TextColor = textColor },
                            new Label { Style = AppStyles.Size16TextStyle, Text = field, TextColor = textColor == AppColors.Red ? AppColors.Red : AppColors.Black}
                        }
         };
        #endregion
    }
    #endregion
}
