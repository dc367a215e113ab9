using IxreVio.MobileCore.Models.Enums;
using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Used for the create/update customer service
    /// </summary>
    public class CustomerRequest
    {
        /// <summary>
        /// Represents a Shipping address line.
        /// Note: BCXAD2.
        /// </summary>
        public String AddressLine1 { get; set; }

        /// <summary>
        /// Represents a Shipping address line.
        /// </summary>
        public String AddressLine2 { get; set; }

        /// <summary>
        /// Represents a BranchCode.
        /// Note: ShipFrom.
        /// </summary>
        public String BranchCode { get; set; }

        /// <summary>
        /// Represents a unique CategoryColorType.
        /// </summary>
        public CategoryColorType CategoryColor { get; set; }

        /// <summary>
        /// Represents a City.
        /// </summary>
        public String City { get; set; }

        /// <summary>
        /// Represents the point of contact for the customer.
        /// </summary>
        public String ContactName { get; set; }

        /// <summary>
        /// Represents the phone number for contact person.
        /// </summary>
        public Int64? ContactPhoneNumber { get; set; }

        /// <summary>
        /// Represents a string unique Identifier for Customer.
        /// </summary>
        public String CustomerCode { get; set; }

        /// <summary>
        /// Represents whether or not this customer is a prospect.
        /// </summary>
        public Boolean IsProspect { get; set; }

        /// <summary>
        /// Represents the customer's last name.
        /// </summary>
        public String LastName { get; set; }

        /// <summary>
        /// Represents the Next Call Date for prospect.
        /// </summary>
        public DateTime? NextCallDate { get; set; }

        /// <summary>
        /// Represents a customer's phone number.
        /// Note: BCXM60.
        /// </summary>
        public Int64? PhoneNumber { get; set; }

        /// <summary>
        /// Represents a Priority type.
        /// </summary>
        public PriorityType Priority { get; set; }

        /// <summary>
        /// Represents a Salesperson type.
        /// Note: AR, DC, NY, NM, AU.
        /// </summary>
        public String Salesperson { get; set; }

        /// <summary>
        /// Represents the Projected value of a customer's sales over the current year.
        /// </summary>
        public Decimal? SalesProjection { get; set; }

        /// <summary>
        /// Represents a customer's shipping state.
        /// </summary>
        public String State { get; set; }

        /// <summary>
        /// Represents a Tax Code Id used to determine sales tax applied to customer's orders.
        /// </summary>
        public String TaxCode { get; set; }

        /// <summary>
        /// Represents a Prospect Territory ID.
        /// </summary>
        public String Territory { get; set; }

        /// <summary>
        /// Represents a work flow state.
        /// </summary>
        public String WorkflowState { get; set; }

        /// <summary>
        /// Represents a customer's zip code.
        /// </summary>
        public String Zip { get; set; }
    }
}
