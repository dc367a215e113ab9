using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Provides the static model for the currently selected customer.
    /// </summary>
    /// <remarks>
    /// This is not a model, but rather a static accessor around the other model.
    /// </remarks>
    public static class CurrentCustomer
    {
        /// <summary>
        /// Dedicated lock object, private to this class, so no outside code can take the same lock
        /// and stall the setter.
        /// </summary>
        static readonly object mPadlock = new object();

        /// <summary>
        /// Backing field for Instance. Reads go straight to it; only writes are serialized by the
        /// lock.
        /// </summary>
        private static Customer mInstance;

        /// <summary>
        /// Thread-safe wrapper around the current customer.
        /// This ensures that we dont have two different places making modificaitons to the Customer.CurrentCustomer at one time.
        /// </summary>
        public static Customer Instance
        {
            // The getter takes no lock. A reader sees either the old or the new reference, never a
            // half-assigned one, because reference writes are atomic. Callers that read Instance
            // several times may still see different customers between reads.
            get => mInstance;
            // The setter cleans the incoming customer and then publishes it, both under the lock.
            // Two concurrent assignments therefore cannot interleave the cleanup of one customer
            // with the publication of the other. The lock does not cover changes made later
            // through the returned reference.
            set
            {
                // Without this lock, two setters could run _CleanNullData at the same time on a
                // shared Customer. The last one to assign mInstance would win, with no guarantee
                // that its object had finished being cleaned.
                lock (mPadlock)
                {
                    // Cleanup must run before the assignment. Readers take no lock, so any code
                    // that reads Instance must never observe a customer whose
                    // ElectronicCustomerForm is still null.
                    _CleanNullData(value);
                    // Assigning null is allowed. It clears the current customer, and
                    // _CleanNullData does nothing for a null value.
                    mInstance = value;
                }
            }
        }

        /// <summary>
        /// This mutates the caller's object in place instead of making a copy. After the setter
        /// returns, the same Customer instance the caller holds also has a non-null
        /// ElectronicCustomerForm.
        /// </summary>
        private static void _CleanNullData(Customer value)
        {
            // Guards the null assignment that clears the current customer. Without this check,
            // clearing Instance would throw a NullReferenceException.
            if (value != null)
            {
                // A form that is already set is kept as is. Only a missing one is replaced, with a
                // default CustomerForm, so consumers of Instance can dereference
                // ElectronicCustomerForm without a null check.
                value.ElectronicCustomerForm = value.ElectronicCustomerForm ?? new CustomerForm();
            }
        }
    }

    /// <summary>
    /// Represents the data necessary for orderEntry, et. al
    /// </summary>
    public class Customer : IProspect
    {
        /// <summary>
        /// A customer the service sends has no refresh bookkeeping, so each starts as ResetRefreshTypes leaves one; stored
        /// values replace these when read back.
        /// </summary>
        public Customer() { this.ResetRefreshTypes(); }

        /// <summary>
        /// Represents AccountOpenedDate
        /// </summary>
        public DateTime AccountOpenedDate { get; set; }

        /// <summary>
        /// Represents AutoSelectMobileOrders
        /// </summary>
        public bool AutoSelectMobileOrders { get; set; }

		/// <summary>
		/// Represents a Billing address line.
		/// Note: Bill to address L1.
		/// </summary>
		public String BillingAddressLine1 { get; set; }

		/// <summary>
		/// Represents a Billing address line.
		/// Note: Bill to address L2.
		/// </summary>
		public String BillingAddressLine2 { get; set; }

		/// <summary>
		/// Represents a City.
		/// </summary>
		public String BillingCity { get; set; }

        /// <summary>
        /// Represents the geospatial Latitude coordinate of the customer's billing address.
        /// </summary>
        public Decimal? BillingLatitude { get; set; }

        /// <summary>
        /// Represents the geospatial Longitude coordinate of the customer's billing address.
        /// </summary>
        public Decimal? BillingLongitude { get; set; }

		/// <summary>
		/// Represents a State.
		/// </summary>
		public String BillingState { get; set; }

        /// <summary>
        /// Represents a Zip or Postal Code.
        /// </summary>
        public String BillingZip { get; set; }

		/// <summary>
		/// Represents a Bill To Customer Code
		/// </summary>
		public String BillToCustomerCode { get; set; }

		/// <summary>
		/// Represents a Blanket PO Number
		/// </summary>
		public String BlanketPoNumber { get; set; }

		/// <summary>
		/// Represents a list of BlanketPoInformation 
		/// </summary>
		public List<BlanketPoInformation> BlanketPos { get; set; }

		/// <summary>
		/// Represents a BranchCode.
		/// Note: ShipFrom
		/// </summary>
		public String BranchCode { get; set; }

		/// <summary>
		/// Represents status of customer account.
		/// </summary>
		public CategoryColorType CategoryColor { get; set; }

		/// <summary>
		/// Represents the collate form email being overridden.
		/// </summary>
		public String CollateFormEmailOverride { get; set; }

		/// <summary>
		/// Represents the collate form fax being overridden.
		/// </summary>
		public Int64? CollateFormFaxOverride { get; set; }

		/// <summary>
		/// Represents the point of contact for all receipts/statements.
		/// </summary>
		public String ContactName { get; set; }

		/// <summary>
		/// Represents the phone number for contact person.
		/// Note: This is BCXD85 on MREAL inside PBFIL.
		/// </summary>
		public Int64? ContactPhoneNumber { get; set; }

		/// <summary>
		/// Represents a list of customer contacts.
		/// </summary>
		public List<CustomerContact> Contacts { get; set; }

		/// <summary>
		/// Represents the progress of current sales.  Used in the gauge.
		/// </summary>
		public Decimal? CurrentSalesProgress { get; set; }

		/// <summary>
		/// Represents a Customer Range Type.
		/// </summary>
		public String CustomerClass { get; set; }

		/// <summary>
		/// Represents a unique string identifier for a Customer Code.
		/// </summary>
		public String CustomerCode { get; set; }

		/// <summary>
		/// Represents a unique Identifier
		/// </summary>
		[IgnoreForSqliteTimsServices]
		public Guid CustomerId { get; set; }

		/// <summary>
		/// Reason(s) why a customer is suspended
		/// Note: SP0182
		/// </summary>
		public List<CustomerSuspendedReason> CustomerSuspendedReasons { get; set; }

		/// <summary>
		/// Represents a CylinderBill
		/// </summary>
		public String CylinderBill { get; set; }

		/// <summary>
		/// Represents cylinder tracking method.
		/// </summary>
		public CylinderTrackingMethod CylinderTrackingMethod { get; set; }

		/// <summary>
		/// Represents the distance from the device to the customer's billing address.
		/// </summary>
		[IgnoreForSqliteTimsServices]
		public Double DistanceFromDevice { get; set; }

        /// <summary>
        /// Represents the customer's electronic customer form configurations.
        /// </summary>
        [IgnoreForSqliteTimsServices]
        public CustomerForm ElectronicCustomerForm { get; set; }

		/// <summary>
		/// Represents an Email Address.
		/// Note: BCXM60 on MREAL inside PBFILE.
		/// </summary>
		public String EmailAddress { get; set; }

		/// <summary>
		/// Represents a fax number.
		/// </summary>
		public Int64? FaxNumber { get; set; }

        /// <summary>
        /// The customer's first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Customer Form Address list
        /// </summary>
        public FormAddress[] FormsAddresses { get; set; }

        /// <summary>
        /// Indicates whether or not purchase order is required.
        /// Note: BCE82
        /// </summary>
        public Boolean GasPurchaseOrderRequired { get; set; }

        /// <summary>
        /// Represents if customer has been explicitly searched for (ie not from prospect list)
        /// <para>Used for analytics logic</para>
        /// </summary>
        [IgnoreForSqliteTimsServices]
        public Boolean HasProspectLookupOccurred { get; set; }

        /// <summary>
        /// Represents if this customer is flagged for COD required.
        /// </summary>
        public Boolean IsCodRequired { get; set; }

		/// <summary>
		/// Represents if the customer has been suspended
		/// </summary>
		[JsonProperty("isCustomerSuspended")]
		public bool IsCustomerSuspended { get; set; }

        /// <summary>
        /// Represents if this customer has delivery signature required.
        /// </summary>
        public Boolean IsMobileDeliverySignatureRequired { get; set; }

        /// <summary>
        /// Represents whether or not this customer is an IsMyCustomer.
        /// </summary>
        [IgnoreForSqliteTimsServices]
        public Boolean IsMyCustomer { get; set; }

        /// <summary>
        /// Represents whether or not this customer is a prospect.
        /// </summary>
        [IgnoreForSqliteTimsServices]
        public Boolean IsProspect { get; set; }

        /// <summary>
        /// Represents if this customer has delivery mandatory.
        /// </summary>
        public Boolean IsPurchaseOrderRequired { get; set; }

        /// <summary>
        /// The customer's last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Represents last refresh dates area
        /// </summary>
        public Dictionary<RefreshType, DateTime> LastRefreshDates { get; set; }

        /// <summary>
        /// Represents a Latitude
        /// </summary>
        [IgnoreForSqliteTimsServices]
        [JsonProperty(PropertyName = "latitude")]
        public Double Latitude { get; set; }

		/// <summary>
		/// Represents a Location
		/// </summary>
		public String Location { get; set; }

        /// <summary>
        /// Represents a Longitude
        /// </summary>
        [IgnoreForSqliteTimsServices]
        [JsonProperty(PropertyName = "longitude")]
        public Double Longitude { get; set; }

		/// <summary>
		/// Represents the Maximum Delivery Charge to apply to an order
		/// </summary>
		public Decimal? MaximumDeliveryCharge { get; set; }

        /// <summary>
        /// The customer's middle name.
        /// </summary>
        public string MiddleName { get; set; }

		/// <summary>
		/// Represents the Next Call Date for prospect.
		/// </summary>
		public DateTime? NextCallDate { get; set; }

		/// <summary>
		/// Notes for a customer
		/// </summary>
		public List<Note> Notes { get; set; }

		/// <summary>
		/// Represents a PhoneExtension
		/// </summary>
		public String PhoneExtension { get; set; }

		/// <summary>
		/// Represents a phone number.
		/// </summary>
		public String PhoneNumber { get; set; }

		/// <summary>
		/// Represents whether this customer has pricing on a printed pick ticket.
		/// </summary>
		public PickingTicketPriceType PrintTicketPrice { get; set; }

		/// <summary>
		/// Represents a Priority type.
		/// </summary>
		public PriorityType Priority { get; set; }

        /// <summary>
        /// Represents refresh types
        /// </summary>
        public Dictionary<RefreshType, bool> RefreshTypes { get; set; }

        /// <summary>
        /// Represents Salesperson.
        /// </summary>
        public Salesperson Salesperson { get; set; }

        /// <summary>
        /// Represents Salesperson2.
        /// </summary>
        public Salesperson Salesperson2 { get; set; }

		/// <summary>
		/// Represents Salesperson3.
		/// </summary>
		public Salesperson Salesperson3 { get; set; }

		/// <summary>
		/// Represents a unique Identifier, standard for most business entities.
		/// </summary>
		[IgnoreForSqliteTimsServices]
		public Guid? SalesPersonId { get; set; }

		/// <summary>
		/// Represents the Name of the Salesperson that owns this record.
		/// </summary>
		public String SalesPersonName { get; set; }

		/// <summary>
		/// Represents the Number of the Salesperson that owns this record.
		/// </summary>
		public String SalesPersonNumber { get; set; }

		/// <summary>
		/// Represents the Username of the Salesperson that owns this record.
		/// </summary>
		public String SalesPersonUsername { get; set; }

		/// <summary>
		/// Represents next history account changes.
		/// </summary>
		public SalesPipelineAccountHistory[] SalesPipelineAccountHistory { get; set; }

		/// <summary>
		/// Represents the Projected value of a customer's sales over the current year.
		/// </summary>
		public Decimal? SalesProjection { get; set; }
        
        /// <summary>
        /// Represents whatever was entered in the last search.
        /// </summary>
        [IgnoreForSqliteTimsServices]
        public String SearchText { get; set; }

		/// <summary>
		/// Represents a Shipping address line.
		/// Note: BCXAD2.
		/// </summary>
		public String ShippingAddressLine1 { get; set; }

		/// <summary>
		/// Represents a Shipping address line.
		/// </summary>
		public String ShippingAddressLine2 { get; set; }

		/// <summary>
		/// Represents a City.
		/// </summary>
		public String ShippingCity { get; set; }

        /// <summary>
        /// The shipping contact's first name.
        /// </summary>
        public string ShippingFirstName { get; set; }

        /// <summary>
        /// The shipping contact's last name.
        /// </summary>
        public string ShippingLastName { get; set; }

        /// <summary>
        /// Represents the geospatial Latitude coordinate of the customer's shipping address.
        /// </summary>
        public Decimal? ShippingLatitude { get; set; }

        /// <summary>
        /// Represents the geospatial Longitude coordinate of the customer's shipping address.
        /// </summary>
        public Decimal? ShippingLongitude { get; set; }

        /// <summary>
        /// The shipping contact's middle name.
        /// </summary>
        public string ShippingMiddleName { get; set; }

		/// <summary>
		/// Represents a State.
		/// </summary>
		public String ShippingState { get; set; }

        /// <summary>
        /// Represents a Zip or Postal Code.
        /// </summary>
        public String ShippingZip { get; set; }

		/// <summary>
		/// Notes for a customer
		/// </summary>
		public List<Note> Tasks { get; set; }

		/// <summary>
		/// Represents a TaxCode
		/// </summary>
		public TaxCode TaxCode { get; set; }

		/// <summary>
		/// Represents a Prospect Territory ID
		/// </summary>
		public String Territory { get; set; }

		/// <summary>
		/// Represents the Total Amount past due for a customer.
		/// </summary>
		public Decimal TotalCurrentAmount { get; set; }

		/// <summary>
		/// Represents the Total Amount past due for a customer.
		/// </summary>
		public Decimal TotalPastDueAmount { get; set; }

		/// <summary>
		/// Represents the total value of sales over the current year.
		/// </summary>
		public Decimal? TotalSales { get; set; }

		/// <summary>
		/// Represents a work flow state.
		/// </summary>
		public String WorkflowState { get; set; }
    }
}
