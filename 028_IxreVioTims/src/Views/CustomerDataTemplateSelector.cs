using System;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.Models.Enums;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// Chooses a cell layout per list item from the item's DesiredAddressType.
    /// </summary>
    public class CustomerDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Initialize
        /// </summary>
        public CustomerDataTemplateSelector()
        {
            mCustomerBillToViewCell = new DataTemplate(typeof(CustomerBillTo));
            mCustomerShipToViewCell = new DataTemplate(typeof(CustomerShipTo));
            // Templates are built once here and the same instances are returned for every item, so
            // the list sees at most three distinct templates and can reuse cells of each kind.
            mCustomerBillToAndShipToViewCell = new DataTemplate(typeof(CustomerBillToAndShipTo));
        }

        /// <summary>
        /// Pick the template based on the item
        /// </summary>
        /// <param name="item">Item to base selection on</param>
        /// <param name="container">Bindable Object</param>
        /// <returns>DataTemplate</returns>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var customerViewModel = item as ICustomerViewModel;

            if (customerViewModel == null)
            {
                // Any item that does not implement ICustomerViewModel, including null, fails here
                // rather than getting a fallback template.
                throw new NullReferenceException("Null scan view model");
            }

            if (customerViewModel.DesiredAddressType == AddressType.Billing)
            {
                // Return the Bill To template to use for anything that is a bill address.
                return mCustomerBillToViewCell;
            }

            // Only Bill and Ship get their own layouts; any other address type value falls through
            // to the combined template below.
            if (customerViewModel.DesiredAddressType == AddressType.Shipping)
            {
                // Return the Ship To template to use for anything that is a ship to address.
                return mCustomerShipToViewCell;
            }

            // Return the Bill To and Ship To combined template for everything else.
            return mCustomerBillToAndShipToViewCell;
        }

        /// <summary>
        /// The data template to use for bill to addresses
        /// </summary>
        private readonly DataTemplate mCustomerBillToViewCell;

        /// <summary>
        /// The data template to use for ship to address
        /// </summary>
        private readonly DataTemplate mCustomerShipToViewCell;

        /// <summary>
        /// The data template to use for combined bill to and ship to address
        /// </summary>
        private readonly DataTemplate mCustomerBillToAndShipToViewCell;
    }
}
