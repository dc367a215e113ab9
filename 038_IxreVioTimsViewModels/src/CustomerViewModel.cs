/*
 * Wraps one Customer for display, list searching and sorting, and computes most display strings
 * once in the constructor. The constructor reads the customer's names, contact details and
 * addresses, swaps in placeholder text for blank or duplicate addresses, and records which of up
 * to three salespersons exist. It builds the search fields for each address type last. Warning
 * flags, dates and prospect fields are not stored; they read the Customer on every get. Filter and
 * CompareTo serve list searching and ordering, and ViewAddressCommand hands the customer to other
 * code through a message sent on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.ViewModels
{
    public class CustomerViewModel : BaseViewModel, ICustomerViewModel
    {
        #region Member Variables

        /// <summary>
        /// Holds the selected address type; AddressToMapType reads it to decide which address, if
        /// any, can be mapped.
        /// </summary>
        private AddressType mDesiredAddressType;
        private TimsRelayCommand mViewAddressCommand;
        /// <summary>
        /// Holds the search fields for each address type, built at the end of the constructor and
        /// read by Filter; only Shipping, Billing and Both have entries.
        /// </summary>
        private Dictionary<AddressType, string[]> mFilterFields;

        #endregion

        #region Constructors

        public CustomerViewModel(Customer customer)
        {
            // Everything below reads Customer, so it has to be assigned first.
            Customer = customer;
            Code = DataFormatter.FormatCustomerCode(Customer.CustomerCode);
            FormattedName = Customer.GetFormattedName();
            FormattedNameUpper = FormattedName.ToUpper();
            FormattedShippingNameUpper = Customer.GetFormattedShippingNameUpper();
            FormattedEmailAddress = Customer.EmailAddress.NullTrim();
            FormattedPhoneNumber = Customer.GetFormattedPhoneNumber();
            // True only when the shipping name is non-blank and does not match the upper-cased
            // billing name; _SetAddresses reads this flag, so it must be set before that call.
            ShippingNameDiffersFromBillingName = !FormattedNameUpper.Matches(FormattedShippingNameUpper) && !string.IsNullOrWhiteSpace(FormattedShippingNameUpper);
            // The address strings depend on FormattedPhoneNumber and
            // ShippingNameDiffersFromBillingName, which are both set above.
            _SetAddresses();
            _SetSalespersons();
            // Built last so the filter arrays capture the final address strings; ship-to filters on
            // the ship-to address itself, which "(Same as bill-to)" would hide from a city search.
            mFilterFields = new Dictionary<AddressType, string[]>
            {
                {AddressType.Shipping, new[] {FormattedShippingNameUpper, Customer.GetFormattedAddress(AddressType.Shipping), CustomerCode}},
                {AddressType.Billing, new[] {FormattedName, FormattedBillingAddress, CustomerCode}},
                {
                    AddressType.Both,
                    new[] {FormattedShippingNameUpper, FormattedShippingAddress, FormattedName, FormattedBillingAddress, CustomerCode}
                }
            };
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the address to map type of the customer.
        /// </summary>
        /// <value>The type of the address to map.</value>
        public AddressToMapType AddressToMapType
        {
            get
            {
                // Stays None for any desired type other than Billing or Shipping, such as Both,
                // and also when the chosen address string is blank.
                var addressToMapType = AddressToMapType.None;

                if (DesiredAddressType == AddressType.Billing && !string.IsNullOrWhiteSpace(FormattedBillingAddress))
                {
                    addressToMapType = AddressToMapType.Billing;
                }
                else if (DesiredAddressType == AddressType.Shipping && !string.IsNullOrWhiteSpace(FormattedShippingAddress))
                {
                    addressToMapType = AddressToMapType.Shipping;
                }

                return addressToMapType;
            }
        }

        public bool AreAddressesEqual { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// When the customer has no contact list, each get returns a new empty list, so items added
        /// to it are not kept on the Customer.
        /// </summary>
        public List<CustomerContact> Contacts => Customer.Contacts ?? new List<CustomerContact>();

        public Customer Customer { get; private set; }

        public string CustomerCode => Customer.CustomerCode;

        public string Description => FormattedNameUpper;

        /// <summary>
        ///     Gets or sets the desired address type.
        /// </summary>
        /// <value>The desired address type.</value>
        public AddressType DesiredAddressType
        {
            get { return mDesiredAddressType; }
            // Plain stored value; setting the same type again leaves the field untouched.
            set
            {
                if (mDesiredAddressType != value)
                {
                    mDesiredAddressType = value;
                }
            }
        }

        /// <summary>
        /// The three warning flags never overlap: both conditions give the combined warning,
        /// exactly one gives its own warning, and neither gives none.
        /// </summary>
        public bool DisplayCodSuspendedWarnings =>
            Customer.IsCodRequired && Customer.IsCustomerSuspended;

        public bool DisplayCodWarning => Customer.IsCodRequired && !Customer.IsCustomerSuspended;

        public bool DisplaySuspendedWarning =>
            Customer.IsCustomerSuspended && !Customer.IsCodRequired;

        public string FormattedAccountOpenedDate
        {
            get
            {
                // Warehouse wins over cash when both tests hold; other customers get no suffix.
                var type = (Customer.IsWarehouseCustomer()) ? "(Warehouse)"
                    : (Customer.IsGenericCashCustomer()) ? "(Cash)" : string.Empty;

                // Prospects show only the prospect date; customers get the date followed by the
                // type suffix, and NullTrim is applied to the whole string.
                return
                    (Customer.IsProspect)
                        ? $"Prospect since {Customer.AccountOpenedDate.ToString("d")}"
                        : ("Customer since " + Customer.AccountOpenedDate.ToString("d") + " " + type).NullTrim();
            }
        }

        public string FormattedBillingAddress { get; set; }

        public string FormattedBillingAddressPhone { get; set; }

        public string FormattedEmailAddress { get; set; }

        public string FormattedName { get; set; }

        public string FormattedNameUpper { get; set; }

        public string FormattedPhoneNumber { get; set; }

        public string FormattedSalesperson1Name { get; set; }

        public string FormattedSalesperson1Number { get; set; }

        public string FormattedSalesperson2Name { get; set; }

        public string FormattedSalesperson2Number { get; set; }

        public string FormattedSalesperson3Name { get; set; }

        public string FormattedSalesperson3Number { get; set; }

        public string FormattedShippingAddress { get; set; }

        public string FormattedShippingAddressPhone { get; set; }

        public string FormattedShippingAddressWithName { get; set; }

        public string FormattedShippingNameUpper { get; set; }

        public bool HasAtLeastOneSalesperson { get; set; }

        public bool IsCodRequired => Customer.IsCodRequired;

        public bool IsCodRequiredOrIsCustomerSuspended => IsCodRequired || IsCustomerSuspended;

        public bool IsCustomerSuspended => Customer.IsCustomerSuspended;

        public bool IsMyCustomer => Customer.IsMyCustomer;

        public RelayCommand<object> ListItemTappedCommand { get; set; }

        public string NextCallDate
        {
            get
            {
                // Empty until the prospect lookup has happened and a next call date exists;
                // otherwise the short date in the current culture.
                return (Customer.HasProspectLookupOccurred && Customer.NextCallDate.HasValue) ? (Customer.NextCallDate.Value.ToShortDateString()) : string.Empty;
            }
        }

        public string Priority
        {
            // Like NextCallDate and WorkflowState, this stays blank until the prospect lookup has
            // occurred.
            get { return Customer.HasProspectLookupOccurred ? Customer.Priority.ToString() : string.Empty; }
        }

        /// <summary>
        /// The salesperson number and the upper-cased name, joined by one space.
        /// </summary>
        public string SalespersonNumberName => $"{Customer.SalesPersonNumber} {Customer.SalesPersonName.NullTrim().ToUpper()}";

        public bool ShippingNameDiffersFromBillingName { get; set; }

        /// <summary>
        ///     Gets the view customer location command.
        /// </summary>
        /// <value>The view customer location command.</value>
        public TimsRelayCommand ViewAddressCommand => mViewAddressCommand ?? (mViewAddressCommand = new TimsRelayCommand(() =>
        {
            // The command is created on first access and cached in mViewAddressCommand; each run
            // queues a message carrying this Customer onto the main thread instead of sending it
            // from the calling thread.
            ThreadCoordinator.BeginInvokeOnMainThread(() =>
            {
                MessengerService.Send(new ViewCustomerAddressMessage
                {
                    Customer = Customer
                });
            });
        }));

        #endregion

        #region Derived Properties

        public string WorkflowState
        {
            get { return Customer.HasProspectLookupOccurred ? Customer.WorkflowState : string.Empty; }
        }

        #endregion

        #region Public Methods

        public override int CompareTo(object obj)
        {
            // The base ordering decides first; the name comparison only breaks ties.
            var result = base.CompareTo(obj);
            if (result == 0)
            {
                // Direct cast: when the base reports a tie, obj must be a CustomerViewModel or an
                // InvalidCastException is thrown.
                var customerViewModel = (CustomerViewModel)obj;
                // Culture-aware comparison of the upper-cased names, so "ACME" sorts before
                // "BAKER".
                result = string.Compare(FormattedNameUpper, customerViewModel.FormattedNameUpper, StringComparison.CurrentCulture);
            }

            return result;
        }

        public bool Filter(string filterText, AddressType addressType)
        {
            // True when any field for the type contains the text, ignoring case; for example "smi"
            // matches a name field "SMITH CO". A type with no entry in mFilterFields makes the
            // dictionary indexer throw KeyNotFoundException.
            return mFilterFields[addressType].Any(field => field.Contains(filterText, StringComparison.CurrentCultureIgnoreCase));
        }

        #endregion

        #region Member Methods

        private void _SetAddresses()
        {
            // The raw formatted addresses are captured before any placeholder replaces them.
            FormattedBillingAddress = Customer.GetFormattedAddress(AddressType.Billing);
            FormattedShippingAddress = Customer.GetFormattedAddress(AddressType.Shipping);
            // The address-plus-phone strings are built from the customer's addresses again, not
            // from the fields above, so the substitutions below do not affect them.
            _SetFormattedAddressPhone(AddressType.Billing);
            _SetFormattedAddressPhone(AddressType.Shipping);

            // This duplicate check runs before the blank checks, so a shared address shows as
            // "(Same as bill-to)" instead of being compared against a placeholder; two blank
            // addresses fall through to the "no address" texts.
            if (!string.IsNullOrWhiteSpace(FormattedBillingAddress) && FormattedBillingAddress.Matches(FormattedShippingAddress))
            {
                FormattedShippingAddress = "(Same as bill-to)";
            }

            if (string.IsNullOrWhiteSpace(FormattedBillingAddress)) FormattedBillingAddress = "(No billing address on file)";
            if (string.IsNullOrWhiteSpace(FormattedShippingAddress)) FormattedShippingAddress = "(No shipping address on file)";

            // Only this address-plus-phone match sets AreAddressesEqual; the plain address match
            // above does not.
            if (!string.IsNullOrWhiteSpace(FormattedBillingAddressPhone) &&
                FormattedBillingAddressPhone.Matches(FormattedShippingAddressPhone))
            {
                AreAddressesEqual = true;
                FormattedShippingAddressPhone = "(Same as bill-to)";
            }

            if (string.IsNullOrWhiteSpace(FormattedShippingAddressPhone)) FormattedShippingAddressPhone = "(No shipping address on file)";
            if (string.IsNullOrWhiteSpace(FormattedBillingAddressPhone)) FormattedBillingAddressPhone = "(No billing address on file)";

            // Puts the upper-cased shipping name on its own line first only when it differs from
            // the billing name; the address part may already be a placeholder.
            FormattedShippingAddressWithName = (ShippingNameDiffersFromBillingName ? (FormattedShippingNameUpper + "\n" + FormattedShippingAddress) : FormattedShippingAddress);
        }

        private void _SetFormattedAddressPhone(AddressType addressType)
        {
            // Address and phone are joined by a newline only when both are present: address A and
            // phone P give "A", a newline, then "P"; only P gives "P"; neither gives an empty
            // string.
            var address = Customer.GetFormattedAddress(addressType);
            var phone = FormattedPhoneNumber;

            var sb = new System.Text.StringBuilder();
            if (!string.IsNullOrEmpty(address))
            {
                sb.Append(address);
            }

            if (!string.IsNullOrEmpty(phone))
            {
                if (!string.IsNullOrEmpty(address)) sb.Append(Environment.NewLine);
                sb.Append(phone);
            }

            // Any type other than Billing writes the shipping field.
            if (addressType == AddressType.Billing) FormattedBillingAddressPhone = sb.ToString();
            else FormattedShippingAddressPhone = sb.ToString();
        }

        private void _SetSalespersons()
        {
            // Each salesperson slot may be missing, and a missing slot leaves both its name and
            // its number null.
            FormattedSalesperson1Name = Customer.Salesperson?.Name ?? null;
            FormattedSalesperson1Number = Customer.Salesperson?.Number ?? null;
            FormattedSalesperson2Name = Customer.Salesperson2?.Name ?? null;
            FormattedSalesperson2Number = Customer.Salesperson2?.Number ?? null;
            FormattedSalesperson3Name = Customer.Salesperson3?.Name ?? null;
            FormattedSalesperson3Number = Customer.Salesperson3?.Number ?? null;

            // Presence is judged by names only, so a salesperson with a number but a null name
            // does not count.
            HasAtLeastOneSalesperson = FormattedSalesperson1Name != null || FormattedSalesperson2Name != null || FormattedSalesperson3Name != null;
        }

        #endregion
    }
}
