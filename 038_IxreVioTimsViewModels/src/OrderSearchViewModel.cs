/*
 * A row in a front-counter order search list, pairing a customer with an optional existing order
 * and an optional cylinder, and exposing its display text, whether it can be tapped, and its sort
 * position. Every constructor chains down to the customer-and-match-type constructor, which first
 * looks up a transfer location for warehouse customers. When that location is found, the display
 * properties show location wording instead of customer wording. Sorting uses the base comparison,
 * then the match type, then SortingIndex. The manager, settings and data access services are held
 * in LazyDependency fields and read through their Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Order;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.ViewModels
{
    public class OrderSearchViewModel : BaseViewModel
    {
        /// <summary>
        /// The customer must not be null, because _SetCustomer reads it before anything else is
        /// assigned.
        /// </summary>
        public OrderSearchViewModel(Customer customer, FrontCounterSortMatchType matchType)
        {
            _SetCustomer(customer);
            SortMatchType = matchType;
        }

        public OrderSearchViewModel(Customer customer, Order order, FrontCounterSortMatchType matchType)
            : this(customer, matchType)
        {
            Order = order;
            // The passed customer replaces the order's own Customer reference, so code that later
            // reads Order.Customer sees this row's customer.
            order.Customer = customer;
        }

        public OrderSearchViewModel(Customer customer, Cylinder cylinder, FrontCounterSortMatchType matchType)
            : this(customer, matchType)
        {
            Cylinder = cylinder;
        }

        public OrderSearchViewModel(Customer customer, Order order, Cylinder cylinder, FrontCounterSortMatchType matchType)
            : this(customer, order, matchType)
        {
            Cylinder = cylinder;
        }

        /// <summary>
        /// A suspended customer whose suspension stops handling takes precedence over every order
        /// check. Otherwise a row with no order is tappable, as it starts a new order. An order is
        /// tappable only if it is at or below Pending and is not a quote, credit memo or order with
        /// exceptions. For example, an order above Pending yields No.
        /// </summary>
        public int CanBeTappedState =>
            Customer.IsCustomerSuspended && AccountsManager.IsCustomerSuspendedHandlingStop(Customer)
                ? (int)HandheldCanByTappedState.SuspendedCustomerStopEntry
                : (Order == null || (Order.HandheldStatus <= HandheldOrderStatus.Pending &&
                                     !Order.IsQuote && !Order.IsCreditMemo && !Order.ContainsExceptions)
                    ? (int)HandheldCanByTappedState.Yes
                    : (int)HandheldCanByTappedState.No);

        public Customer Customer { get; set; }

        public string CustomerCode => Customer.CustomerCode;

        public string CustomerDetails =>
            TransferLocation == null
                ? "Customer: " + FormattedNameUpperCustomerCode
                : "Location: " + TransferLocation.LocationCode.NullTrim() + " - " + TransferLocation.Description.NullTrim();

        public Cylinder Cylinder { get; }

        public string Description { get; set; }

        public string FormattedNameUpper =>
            TransferLocation == null ? Customer.GetFormattedNameUpper() : TransferLocation.Description;

        public string FormattedNameUpperCustomerCode =>
            CustomerCode + " - " + Customer.GetFormattedNameUpper();

        /// <summary>
        /// TagId grouping reads Cylinder.Barcode, so Cylinder must be set. Any match type other
        /// than TagId or Customer reads Order, so Order must be set.
        /// </summary>
        public string GroupHeading =>
            SortMatchType == FrontCounterSortMatchType.TagId
                ? "TAG ID: " + Cylinder.Barcode
                : SortMatchType == FrontCounterSortMatchType.Customer
                    ? TransferLocation == null
                        ? "CUSTOMER: " + Customer.CustomerCode
                        : "LOCATION: " + TransferLocation.LocationCode.NullTrim()
                    : Order.ToSpecificType() + ": " + Order.FormattedOrderNumber;

        public bool IsFirstInGrouping { get; set; }

        public bool IsFirstOrderForItem { get; set; }

        public bool IsNewOrder => Order == null;

        public bool IsNewOrderForCylinder => Order == null && Cylinder != null;

        public string ItemDetails =>
            Cylinder == null ? string.Empty : "Item: " + Cylinder.Supplier + " " + Cylinder.Part;

        public RelayCommand<object> ListItemTappedCommand { get; set; }

        /// <summary>
        /// The checks run in the same order as the order conditions in CanBeTappedState, and the
        /// first match wins. Rows without an order get an empty string.
        /// </summary>
        public string MobileStatus
        {
            get
            {
                var status = string.Empty;

                if (Order != null)
                {
                    if (Order.IsQuote)
                        status = "Order is a quote (no changes allowed)";
                    else if (Order.IsCreditMemo)
                        status = "Order is a credit memo (no changes allowed)";
                    else if (Order.ContainsExceptions)
                        status = "Order has exceptions (no changes allowed)";
                    else
                        status = "Mobile status: " + Order.HandheldStatus.ToDescription() +
                                 (Order.HandheldStatus > HandheldOrderStatus.Pending ? " (no changes allowed)" : "");
                }

                return status;
            }
        }

        public Order Order { get; }

        /// <summary>
        /// The "d" format is the short date pattern of the current culture.
        /// </summary>
        public string OrderDate => Order?.OrderDate == null ? string.Empty : Order.OrderDate.Value.ToString("d");

        public bool OrderHasItemForTagId { get; set; }

        /// <summary>
        /// Rows without an order offer creation instead: a new order for customers, or a transfer
        /// when a transfer location was resolved.
        /// </summary>
        public string OrderNumber =>
            Order != null
                ? Order.ToSpecificType() + " " + Order.FormattedOrderNumber
                : TransferLocation == null
                    ? "CREATE NEW ORDER"
                    : "INITIATE TRANSFER";

        public int SortingIndex { get; set; }

        public FrontCounterSortMatchType SortMatchType { get; set; }

        public string Suspended
        {
            get
            {
                var suspended = new List<string>();

                if (Customer.IsCustomerSuspended)
                    suspended.Add("SUSPENDED");

                if (Customer.IsCodRequired)
                    suspended.Add("COD");

                // A customer who is both suspended and COD shows "SUSPENDED / COD"; with neither
                // flag the result is empty.
                return suspended.HasData() ? string.Join(" / ", suspended) : string.Empty;
            }
        }

        public bool SuspendedCustomerStopEntry =>
            Customer.IsCustomerSuspended && AccountsManager.IsCustomerSuspendedHandlingStop(Customer);

        public Location TransferLocation { get; set; }

        /// <summary>
        /// Ties from the base comparison fall to SortMatchType, then SortingIndex. obj is cast
        /// directly, so on a base tie it must be an OrderSearchViewModel.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var compare = base.CompareTo(obj);

            if (compare == 0)
            {
                var osvm = (OrderSearchViewModel)obj;

                compare = SortMatchType.CompareTo(osvm.SortMatchType);

                if (compare == 0)
                    compare = SortingIndex.CompareTo(osvm.SortingIndex);
            }

            return compare;
        }

        private void _SetCustomer(Customer customer)
        {
            // The first location whose WarehouseCustomerId equals the customer's id becomes the
            // transfer location. If none matches, TransferLocation stays null and the row uses
            // customer wording.
            if (customer.IsWarehouseCustomer())
                TransferLocation = LocationDataAccess.SelectAll()
                    .FirstOrDefault(loc => loc.WarehouseCustomerId == customer.CustomerId);

            Customer = customer;
        }

        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;

        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();
    }
}
