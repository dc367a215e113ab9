/*
 * Builds the order summary view for the confirmation popup. Labels, a switch and existing controls
 * are bound by path to properties of the page's binding context, and the labels and switch are
 * stacked vertically in the order they were created. Ship date and quote expiration both read
 * IsQuote, and one of them goes through a local inverting converter, so only one of the two shows
 * when IsQuote is true or false.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class OrderConfirmationPage : BaseContentPagePopup
    {
        private View BuildOrderSummaryLayout()
        {
            var orderNumberLabel = CreateBoundLabel("OrderViewModel.FormattedOrderNumber");

            var shipDateLabel = CreateBoundLabel("OrderViewModel.ShipDateWithPrompt");
            // Inverted so orders show the ship date and quotes hide it; a null or non-bool IsQuote
            // also makes the label visible.
            shipDateLabel.SetBinding(IsVisibleProperty, "OrderViewModel.IsQuote", converter: new InvertBooleanConverter());

            var quoteExpirationLabel = CreateBoundLabel("OrderViewModel.QuoteExpirationDateWithPrompt");
            quoteExpirationLabel.SetBinding(IsVisibleProperty, "OrderViewModel.IsQuote");

            var purchaseOrderLabel = CreateBoundLabel("PurchaseOrderNumber");

            // DeliveryChargeEntry and PaymentPicker are bound here but are not children of the
            // returned StackLayout.
            DeliveryChargeEntry.SetBinding(Entry.TextProperty, "DeliveryCharge", BindingMode.TwoWay);
            DeliveryChargeEntry.SetBinding(IsEnabledProperty, "AllowDeliveryChargeChange");

            var itemTotalLabel = CreateBoundLabel("OrderViewModel.ItemTotalWithNoTax");
            var discountLabel = CreateBoundLabel("OrderViewModel.Discount");
            var totalTaxLabel = CreateBoundLabel("OrderViewModel.TotalTax");
            var totalChargesLabel = CreateBoundLabel("OrderViewModel.TotalCharges");
            var customerPortionLabel = CreateBoundLabel("OrderViewModel.TotalCustomerPortion");

            var paymentAllowedSwitch = new Switch();
            paymentAllowedSwitch.SetBinding(Switch.IsToggledProperty, "IsPaymentAllowed", BindingMode.TwoWay);
            // The switch can be changed only while CreditCardHasNotBeenProcessed is true, and its
            // toggled state writes back to IsPaymentAllowed.
            paymentAllowedSwitch.SetBinding(IsEnabledProperty, "CreditCardHasNotBeenProcessed");

            var paymentTypeLabel = new Label();
            paymentTypeLabel.SetBinding(Label.TextProperty, "PaymentTypeDisplay", BindingMode.TwoWay);

            PaymentPicker.SetBinding(Picker.ItemsSourceProperty, "PaymentTypes", BindingMode.TwoWay);
            PaymentPicker.SetBinding(Picker.SelectedItemProperty, "PaymentType", BindingMode.TwoWay);
            PaymentPicker.SetBinding(IsVisibleProperty, "ShowPaymentPicker");

            return new StackLayout
            {
                Children =
                {
                    orderNumberLabel,
                    shipDateLabel,
                    quoteExpirationLabel,
                    purchaseOrderLabel,
                    itemTotalLabel,
                    discountLabel,
                    totalTaxLabel,
                    totalChargesLabel,
                    customerPortionLabel,
                    paymentAllowedSwitch,
                    paymentTypeLabel
                }
            };
        }

        /// <summary>
        /// Binds Text to the path in the default mode against the label's inherited binding
        /// context; the path string is not checked at compile time.
        /// </summary>
        private static Label CreateBoundLabel(string path)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        private sealed class InvertBooleanConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Because of the pattern match, only a boxed true gives false; false, null or any
                // other type gives true.
                return !(value is bool flag && flag);
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Uses the same inversion as Convert, so a two-way binding would write back the
                // negated value.
                return !(value is bool flag && flag);
            }
        }
    }
}
