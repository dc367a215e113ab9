/*
 * Lays out a two-column grid of payment line items that is rebuilt whenever PaymentDetails is
 * assigned. The change callback first resets the grid to a header row ("Item", "Owed") and a gray
 * divider, then appends rows for the valid items only if the group reports at least one. A
 * non-component item takes two rows (description with owed price, then quantity and unit price),
 * while a component item takes one indented description row. Each child is placed with
 * RowDefinitions.Count - 1, so it lands on the row added just before it.
 */
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Payment;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using System;
using System.Linq;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class OrderLinePaymentDetails : Grid
    {
        public OrderLinePaymentDetailsGroup PaymentDetails
        {
            get
            {
                return (OrderLinePaymentDetailsGroup)GetValue(PaymentDetailsProperty);
            }
            set
            {
                SetValue(PaymentDetailsProperty, value);
            }
        }

        public static readonly BindableProperty PaymentDetailsProperty = BindableProperty.Create(
            "PaymentDetails",
            typeof(OrderLinePaymentDetailsGroup),
            typeof(OrderLinePaymentDetails),
            default(OrderLinePaymentDetailsGroup),
            BindingMode.OneWay, 
            default(BindableProperty.ValidateValueDelegate), 
            _OnPaymentDetailsChanged);

        /// <summary>
        /// Requires _Initialize to have run, so header and divider occupy rows 0 and 1 and the
        /// first item lands on row 2; e.g. a non-component item then a component item fill row 2
        /// (description, owed), row 3 (quantity/unit price) and row 4 (indented description).
        /// </summary>
        private void _Build(OrderLinePaymentDetailsGroup paymentDetailsGroup)
        {
            foreach(var orderLinePaymentDetailsItem in paymentDetailsGroup.OrderLinePaymentDetailsItems.Where(item => item.IsValidLineItem))
            {
                RowDefinitions.Add(FormsExtension.AutoRow());
                // Component items are indented 10 units in the description column and get no owed
                // amount.
                this.AddChild(_ItemLabel(orderLinePaymentDetailsItem.Description, orderLinePaymentDetailsItem.IsComponent ? new Thickness(10, 0, 0, 0) : new Thickness(0, 0, 0, 0)), RowDefinitions.Count - 1, 0);

                if (orderLinePaymentDetailsItem.IsComponent == false)
                {
                    this.AddChild(new Label
                    {
                        Style = AppStyles.Size14TextStyle,
                        Text = orderLinePaymentDetailsItem.Owed.ToFormattedPrice(),
                        TextColor = AppColors.Black,
                        VerticalOptions = LayoutOptions.Center,
                    }, RowDefinitions.Count - 1, 1);

                    // Extra row below the description for the quantity and unit price text,
                    // indented 20 units and left empty in the owed column.
                    RowDefinitions.Add(FormsExtension.AutoRow());
                    this.AddChild(new Label
                    {
                        Margin = new Thickness(20, 0, 0, 0),
                        Style = AppStyles.Size14TextStyle,
                        Text = orderLinePaymentDetailsItem.QuantityUnitPrice,
                        TextColor = AppColors.Black,
                        VerticalOptions = LayoutOptions.Center,
                    }, RowDefinitions.Count - 1, 0);

                }
            }
        }

        private Label _HeaderLabel(string text)
        {
            return new Label
            {
                Style = AppStyles.Size17TextStyle,
                Text = text,
                TextColor = AppColors.Gray,
            };
        }

        private void _Initialize()
        {
            // Children are removed and both definition collections replaced below, so labels and
            // rows from a previous build do not accumulate.
            Children.Clear();

            ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition()
                {
                    // The Auto column takes the width of the widest description, and the star
                    // column gives the owed amounts the remaining width.
                    Width = new GridLength(1, GridUnitType.Auto),
                },
                new ColumnDefinition()
                {
                    Width = new GridLength(1, GridUnitType.Star),
                },
            };

            RowDefinitions = new RowDefinitionCollection()
            {
                FormsExtension.AutoRow(),
                FormsExtension.AutoRow(),
            };

            this.AddChild(_HeaderLabel("Item"), 0, 0);
            this.AddChild(_HeaderLabel("Owed"), 0, 1);


            // Divider on row 1 spanning one row and both columns, separating the headers from the
            // items.
            this.AddChild(new BoxView()
            {
                Color = AppColors.Gray,
                HeightRequest = 1,
            }, 1, 0, 1, 2);
        }

        private Label _ItemLabel(string text, Thickness margin)
        {
            return new Label
            {
                Margin = margin,
                Style = AppStyles.Size14TextStyle,
                Text = text,
                TextColor = AppColors.Black,
                VerticalOptions = LayoutOptions.Center,
            };
        }

        /// <summary>
        /// _Initialize runs on every change, so a null group or one without valid items leaves only
        /// the header and divider.
        /// </summary>
        private static void _OnPaymentDetailsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var thisCasted = bindable as OrderLinePaymentDetails;
            var newDetails = newValue as OrderLinePaymentDetailsGroup;

            thisCasted._Initialize();
            if (newDetails != null && newDetails.HasAtLeastOneValidLineItem)
            {
                thisCasted._Build(newDetails);
            }
        }
    }
}
