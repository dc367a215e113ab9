/*
 * Wraps one customer contact as a list row, together with formatted details of its customer. When
 * the contact is the customer's default one, marked by an empty DefaultCustContactId, the row
 * takes its contact name, phone and prospect flag from the customer record. Computed properties
 * choose between these copied values and the contact's own fields. CompareTo orders rows for
 * grouping by customer, and Filter matches search text against the name fields.
 */
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using System;
using System.Linq;

namespace IxreVio.Tims.ViewModels
{
    public class CustomerContactViewModel : BaseViewModel, ICustomerContactViewModel
    {
        public CustomerContactViewModel(CustomerContact customerContact, Customer customer)
        {
            Contact = customerContact;
            CustomerName = customer.GetFormattedNameUpper();
            CustomerCode = DataFormatter.FormatCustomerCode(customer.CustomerCode);
            CustomerPhone = customer.GetFormattedPhoneNumber();
            ContactName = string.Empty;
            // Only the default contact copies values from the customer. For other contacts,
            // ContactName stays empty, ContactPhoneNumber stays null and IsProspect stays false.
            if (Contact.DefaultCustContactId == Guid.Empty)
            {
                ContactName = customer.ContactName.NullTrim().ToUpper();
                if (customer.ContactPhoneNumber != null)
                {
                    ContactPhoneNumber = customer.ContactPhoneNumber.Value.ToString().NullTrim()
                        .GetFormattedPhoneNumber();
                }
                IsProspect = customer.IsProspect;
            }

            // Captured once here, so later changes to ContactName or the contact's title are not
            // seen by Filter. Null fields are skipped when matching.
            mFilterFields = new[] {Name, ContactName, CustomerName, Title};
        }

        public CustomerContact Contact { get; private set; }

        public string ContactName { get; set; }

        public string ContactPhoneNumber { get; set; }

        public string CustomerCode { get; set; }

        public Guid CustomerId { get { return Contact.CustomerId; } }

        public string CustomerName { get; set; }

        public string CustomerNameAndCode { get { return CustomerName + " - " + CustomerCode; } }

        public string CustomerPhone { get; set; }

        public Guid DefaultCustContactId { get { return Contact.DefaultCustContactId; } }

        public string Email { get { return Contact.Email.NullTrim(); } }

        /// <summary>
        /// True only for a default contact that got no contact name from its customer.
        /// </summary>
        public bool IsCustomer { get { return IsDefaultContact && string.IsNullOrEmpty(ContactName); } }

        public bool IsDefaultContact { get { return Contact.DefaultCustContactId == Guid.Empty; } }

        public bool IsFirstInGrouping { get; set; }

        public bool IsProspect { get; set; }

        /// <summary>
        /// Formatted with the current culture's short date pattern.
        /// </summary>
        public string LastUsed { get { return Contact.LastUsed.ToString("d"); } }

        public RelayCommand<object> ListItemTappedCommand { get; set; }

        /// <summary>
        /// Falls back to the contact's own trimmed name when ContactName is null, empty or
        /// whitespace.
        /// </summary>
        public string Name { get { return string.IsNullOrWhiteSpace(ContactName) ? Contact.Contact.NullTrim() : ContactName; } }

        public string Phone
        {
            get
            {
                // Prefers the customer phone copied for default contacts, then the contact's own
                // phone, then an empty string.
                if (string.IsNullOrWhiteSpace(ContactPhoneNumber))
                {
                    return Contact.Phone != null
                        ? Contact.Phone.Value.ToString().NullTrim().GetFormattedPhoneNumber()
                        : string.Empty;
                }

                return ContactPhoneNumber;
            }
        }

        public string Title { get { return IsDefaultContact ? "(Default)" : Contact.Title; } }

        public override int CompareTo(object obj)
        {
            // Orders by the base comparison, then customer name, then default contact before
            // others, then Name. The default-contact step compares in reverse order: for this
            // default row against a non-default one, false.CompareTo(true) gives -1, so the
            // default row sorts first.
            var retVal = base.CompareTo(obj);
            if (retVal == 0)
            {
                var viewModel = (CustomerContactViewModel) obj;
                retVal = string.Compare(CustomerName, viewModel.CustomerName, StringComparison.CurrentCulture);
                if (retVal == 0)
                {
                    retVal = viewModel.IsDefaultContact.CompareTo(IsDefaultContact);
                    if (retVal == 0)
                    {
                        retVal = string.Compare(Name, viewModel.Name, StringComparison.CurrentCulture);
                    }
                }
            }

            return retVal;
        }

        public bool Filter(string filterText)
        {
            // Matches when any captured field contains the text, ignoring case in the current
            // culture.
            return mFilterFields.Any(field => field != null && field.Contains(filterText, StringComparison.CurrentCultureIgnoreCase));
        }

        private string[] mFilterFields;
    }
}
