/*
 * Reads a Customer's billing or shipping address, names, phone and coordinates as trimmed,
 * display-ready values, lists its suspension reasons and classifies it by class code and prospect
 * flag. The address getters return the shipping field for AddressType.Shipping and the billing
 * field for any other value. The composite formatters call those getters and hand the pieces to
 * DataFormatter. ResetRefreshTypes overwrites the customer's refresh state, and the class keeps no
 * state of its own.
 */
using System.Linq;
using System.Text;

using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Geolocation;

namespace IxreVio.Tims.Models
{
    public static class CustomerExtensions
    {
        public static string GetAddressLine1(this Customer customer, AddressType addressType)
        {
            // Any address type other than Shipping takes the billing field, so billing is the
            // default for every other AddressType value.
            return (addressType == AddressType.Shipping) ? customer.ShippingAddressLine1.NullTrim() : customer.BillingAddressLine1.NullTrim();
        }

        public static string GetAddressLine2(this Customer customer, AddressType addressType)
        {
            return (addressType == AddressType.Shipping) ? customer.ShippingAddressLine2.NullTrim() : customer.BillingAddressLine2.NullTrim();
        }

        public static string GetCity(this Customer customer, AddressType addressType)
        {
            return (addressType == AddressType.Shipping) ? customer.ShippingCity.NullTrim() : customer.BillingCity.NullTrim();
        }

        public static string GetCityStateZip(this Customer customer, AddressType addressType)
        {
            // City, state and zip always come from the same address side, and DataFormatter
            // decides how they are joined.
            return DataFormatter.FormatCityStateZip(customer.GetCity(addressType), customer.GetState(addressType), customer.GetZip(addressType));
        }

        public static string GetFormattedAddress(this Customer customer, AddressType addressType)
        {
            return DataFormatter.FormatAddress(customer.GetAddressLine1(addressType), customer.GetAddressLine2(addressType), customer.GetCity(addressType), customer.GetState(addressType), customer.GetZip(addressType));
        }

        public static string GetFormattedAddressLine(this Customer customer, AddressType addressType, bool useAddressLineOne)
        {
            return DataFormatter.FormatAddress(useAddressLineOne ? customer.GetAddressLine1(addressType) : customer.GetAddressLine2(addressType), customer.GetCity(addressType), customer.GetState(addressType), customer.GetZip(addressType));
        }

        public static string GetFormattedName(this Customer customer)
        {
            return DataFormatter.FormatName(customer.FirstName, customer.LastName);
        }

        public static string GetFormattedNameUpper(this Customer customer)
        {
            // ToUpper with no arguments upper-cases using the current culture.
            return customer.GetFormattedName().ToUpper();
        }

        /// <summary>
        /// Formats the raw string as given; unlike the Customer overload, it does not trim the
        /// input first.
        /// </summary>
        public static string GetFormattedPhoneNumber(this string phone)
        {
            return _FormatPhoneNumber(phone);
        }

        public static string GetFormattedPhoneNumber(this Customer customer)
        {
            return _FormatPhoneNumber(customer.PhoneNumber.NullTrim());
        }

        public static string GetFormattedShippingName(this Customer customer)
        {
            return DataFormatter.FormatName(customer.ShippingFirstName, customer.ShippingLastName);
        }

        public static string GetFormattedShippingNameUpper(this Customer customer)
        {
            return customer.GetFormattedShippingName().ToUpper();
        }

        /// <summary>
        /// Returns null unless both coordinates for the requested side are present. Unlike the
        /// address getters, only Billing and Shipping are matched exactly, so any other AddressType
        /// also yields null. The nullable coordinate values are cast to double.
        /// </summary>
        public static GeolocationPosition GetGeolocationPosition(this Customer customer, AddressType addressType)
        {
            GeolocationPosition geolocationPosition = null;
            if (addressType == AddressType.Billing && customer.BillingLatitude != null && customer.BillingLongitude != null)
            {
                geolocationPosition = new GeolocationPosition((double)customer.BillingLatitude.Value, (double)customer.BillingLongitude.Value);
            }
            else if (addressType == AddressType.Shipping && customer.ShippingLatitude != null && customer.ShippingLongitude != null)
            {
                geolocationPosition = new GeolocationPosition((double)customer.ShippingLatitude.Value, (double)customer.ShippingLongitude.Value);
            }

            return geolocationPosition;
        }

        public static string GetState(this Customer customer, AddressType addressType)
        {
            return (addressType == AddressType.Shipping) ? customer.ShippingState.NullTrim() : customer.BillingState.NullTrim();
        }

        /// <summary>
        /// Each kept description is followed by a line terminator, including the last one, so
        /// reasons "A" and "B" give "A" newline "B" newline. The result is an empty string when the
        /// list is null or empty, or when it holds only "Unspecified" entries.
        /// </summary>
        public static string GetSuspendedReasons(this Customer customer)
        {
            StringBuilder suspendedReasons = new StringBuilder();

            if (customer.CustomerSuspendedReasons != null && customer.CustomerSuspendedReasons.Any())
            {
                foreach (CustomerSuspendedReason reason in customer.CustomerSuspendedReasons)
                {
                    // "Unspecified" entries are skipped using a current-culture, case-insensitive
                    // comparison, so "UNSPECIFIED" is dropped as well.
                    if (!string.Equals(reason.Description, "Unspecified", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        suspendedReasons.AppendLine(reason.Description);
                    }
                }
            }

            return suspendedReasons.ToString();
        }

        public static string GetZip(this Customer customer, AddressType addressType)
        {
            return (addressType == AddressType.Shipping) ? customer.ShippingZip.NullTrim() : customer.BillingZip.NullTrim();
        }

        public static bool IsGenericCashCustomer(this Customer customer)
        {
            // Class code "C" is compared after trimming using string equality, which is ordinal
            // and case-sensitive, so "c" does not match.
            return customer.CustomerClass.NullTrim() == "C";
        }

        public static bool IsWarehouseCustomer(this Customer customer)
        {
            return customer.CustomerClass.NullTrim() == "W";
        }

        public static string NameSort(this Customer customer)
        {
            // The sort key is the upper-cased formatted name, so sorting by it ignores letter
            // case.
            return customer.GetFormattedNameUpper();
        }

        public static void ResetRefreshTypes(this Customer customer)
        {
            // Both dictionaries are replaced with new instances rather than cleared, so any
            // reference to the old dictionaries keeps its old entries. All eleven refresh flags
            // start as false.
            customer.RefreshTypes = new System.Collections.Generic.Dictionary<RefreshType, bool>()
            {
                { RefreshType.RefreshTypeTasks, false },
                { RefreshType.RefreshTypeNotes, false },
                { RefreshType.RefreshTypeOrderHistory, false },
                { RefreshType.RefreshTypeArDocuments, false },
                { RefreshType.RefreshTypeOrders, false },
                { RefreshType.RefreshTypeCylinderBalanceSummaries, false },
                { RefreshType.RefreshTypeAutoPays, false },
                { RefreshType.RetrieveCustomerContracts, false },
                { RefreshType.RefreshCustomerInteractionHistory, false },
                { RefreshType.RefreshCylinders, false },
                { RefreshType.Prospect, false }
            };

            // Tasks and Notes are stamped with the current local time, while the other nine types
            // get DateTime.MinValue, the earliest possible date.
            customer.LastRefreshDates = new System.Collections.Generic.Dictionary<RefreshType, System.DateTime>()
            {
                { RefreshType.RefreshTypeTasks, System.DateTime.Now },
                { RefreshType.RefreshTypeNotes, System.DateTime.Now },
                { RefreshType.RefreshTypeOrderHistory, System.DateTime.MinValue },
                { RefreshType.RefreshTypeArDocuments, System.DateTime.MinValue },
                { RefreshType.RefreshTypeOrders, System.DateTime.MinValue },
                { RefreshType.RefreshTypeCylinderBalanceSummaries, System.DateTime.MinValue },
                { RefreshType.RefreshTypeAutoPays, System.DateTime.MinValue },
                { RefreshType.RetrieveCustomerContracts, System.DateTime.MinValue },
                { RefreshType.RefreshCustomerInteractionHistory, System.DateTime.MinValue },
                { RefreshType.RefreshCylinders, System.DateTime.MinValue },
                { RefreshType.Prospect, System.DateTime.MinValue }
            };
        }

        public static string ToSpecificType(this Customer customer)
        {
            string specificType = string.Empty;
            // The result depends on IsProspect alone and is always either "Prospect" or
            // "Customer".
            if (customer.IsProspect)
            {
                specificType = "Prospect";
            }
            else
            {
                specificType = "Customer";
            }
            return specificType;
        }

        private static string _FormatPhoneNumber(string number)
        {
            // If the formatted number equals "0" after trimming and a case-insensitive comparison,
            // the result is an empty string. Otherwise the formatted number is returned, with
            // FormatPhoneNumber called a second time to produce it.
            if (!number.FormatPhoneNumber().StringsNullTrimMatchIgnoreCase("0"))
            {
                return number.FormatPhoneNumber();
            }

            return string.Empty;
        }
    }
}
