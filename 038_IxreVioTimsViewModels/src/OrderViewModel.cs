/*
 * Wraps one Order for display and editing: most properties read straight through to the order or
 * format its amounts and dates as strings, and a few setters write back into it. RefreshLines
 * builds an array of line view models from the order's current lines and marks group starts and
 * list positions. OrderLineViewModels and GetOrderLineViewModels both hand out copies of that
 * array. The constructor may stamp a ship date and takes a one-time snapshot of whether the quote
 * is expired. SetShipDate and SetQuoteExpirationDate change dates afterward and raise their prompt
 * notifications.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.Tims.ViewModels
{
    public class OrderViewModel : BaseViewModel, IOrderViewModel
    {
        /// <summary>
        /// Static access goes only through LocalSettings at the bottom of the class.
        /// </summary>
        private readonly LazyDependency<ILocalSettings> mLocalSettings =
            new LazyDependency<ILocalSettings>();

        /// <summary>
        /// Only RefreshLines assigns this array, so reading the line collections depends on
        /// RefreshLines having run, either through the constructor flag or an explicit call.
        /// </summary>
        private IOrderLineViewModel[] mOrderLineViewModels;

        public OrderViewModel(Order order, bool refreshLines)
        {
            // mobile orders need the ship date to be set by the ViewModel initially
            if (order.MobileOrderMode == MobileOrderMode.NewOrder)
            {
                // Set before IsExpiredQuote and Order are assigned, so every ship-date string on
                // this view model sees today's date for a new order.
                order.ShipDate = DateTime.Today;
            }

            // Computed once here, and IsExpiredQuote has no setter, so later calls to
            // SetQuoteExpirationDate change neither it nor ShippedDateLabel.
            IsExpiredQuote = order.IsExpiredQuote();
            Order = order;

            if (refreshLines)
            {
                // Passing false leaves the line array unbuilt, and the caller must then call
                // RefreshLines before reading the line collections.
                RefreshLines();
            }
        }

        /// <summary>
        /// Filters on every read and returns a new list, so adding to or removing from the result
        /// leaves the order's comments unchanged.
        /// </summary>
        public List<OrderComment> Comments
            => Order.OrderComments.Where(orderComment => orderComment.CommentType.IsForTia()).ToList();

        public Customer Customer => Order.Customer;

        public string CustomerCode => Customer == null ? string.Empty : Customer.CustomerCode;

        /// <summary>
        /// An empty CustomerId on the order falls back to the attached customer's id.
        /// </summary>
        public Guid CustomerId => Order.CustomerId == Guid.Empty ? Order.Customer.CustomerId : Order.CustomerId;

        public string DeliveryCharge => $"{Order.GetDeliveryCharge():C}";

        public decimal DepositAmount => Order.DepositAmount;

        /// <summary>
        /// This property is only useful for mobile orders and is read from the backing order's <see cref="BaseOrder.DestinationBranch"/> property.
        /// </summary>
        public string DestinationBranch => Order.DestinationBranch.NullTrim();

        public string Discount => $"{Order.Discount:C}";

        public string FeeTotal => $"{TotalFeeAmount:C}";

        /// <summary>
        /// A blank gas P/O yields an empty string rather than a bare prefix; otherwise the NullTrim
        /// result follows "Gas P/O ". The P/O and release strings below use the same pattern.
        /// </summary>
        public string FormattedGasPurchaseOrderNumber
            => string.IsNullOrEmpty(GasPurchaseOrder.NullTrim()) ? string.Empty : $"Gas P/O {GasPurchaseOrder.NullTrim()}";

        public string FormattedOrderDate => Order.OrderDate?.ToString("d") ?? string.Empty;

        /// <summary>
        /// Order numbers created on the handheld will have an <see cref="BaseOrder.OrderNumber"/> of <see cref="uint.MinValue"/> and need to display as "NEW ORDER".
        /// </summary>
        public string FormattedOrderNumber => Order.OrderNumber == uint.MinValue
            ? "NEW ORDER"
            : DataFormatter.FormatOrderNumber(Order.OrderNumber, Order.SequenceNumber);

        public string FormattedPurchaseOrderNumber
            => string.IsNullOrEmpty(PurchaseOrder.NullTrim()) ? string.Empty : $"P/O {PurchaseOrder.NullTrim()}";

        public string FormattedReleaseNumber
            => string.IsNullOrEmpty(ReleaseNumber.NullTrim()) ? string.Empty : $"Release {ReleaseNumber.NullTrim()}";

        /// <summary>
        /// Quotes show their expiration date in the ship-date slot and other orders show their ship
        /// date, both in short date format; a missing date gives an empty string.
        /// </summary>
        public string FormattedShipDate => Order.IsQuote ? (Order.QuoteExpirationDate?.ToString("d") ?? string.Empty) : (Order.ShipDate?.ToString("d") ?? string.Empty);

        public string FreightCharge => $"{Order.GetFreightCharge():C}";

        public string GasPurchaseOrder
        {
            get => Order.GasPurchaseOrder;
            set => Order.GasPurchaseOrder = value;
        }

        public string HandheldStatus
        {
            get => Order.HandheldStatus.ToDescription();
            // The setter takes the numeric value of a HandheldOrderStatus as text, such as "3",
            // while the getter returns the enum's description, so the value read back differs from
            // what was written. Text that is not an integer is ignored and raises no notification.
            set
            {
                if (int.TryParse(value, out var handheldOrderStatus))
                {
                    Order.HandheldStatus = (HandheldOrderStatus)handheldOrderStatus;
                    RaisePropertyChanged(() => HandheldStatus);
                }
            }
        }

        public string HazardousCharge => $"{Order.HazzardousCharge:C}";

        public decimal HazzardousCharge => Order.HazzardousCharge;

        public string Identity => CustomerId.ToString();

        public bool IsExpiredQuote { get; }

        /// <summary>
        /// True only when purchase order tracking is switched on in the static configuration and
        /// the order has a customer that requires a gas P/O.
        /// </summary>
        public bool IsGasPurchaseOrderRequired => IsPurchaseOrderTrackingActivated && Order.Customer != null
                                                                                   && Order.Customer
                                                                                       .GasPurchaseOrderRequired;

        public bool IsNewWarehouseTransfer => Order.IsNewWarehouseTransfer();

        public bool IsPurchaseOrderRequired => Order.Customer != null && Order.Customer.IsPurchaseOrderRequired;

        public bool IsPurchaseOrderTrackingActivated => StaticConfiguration.Order.IsPurchaseOrderTrackingActivated;

        public bool IsQuote => Order.IsQuote;

        public bool IsWarehouseTransfer => Order.IsWarehouseTransfer;

        public string ItemTotalWithNoTax => $"{Order.GetSaleAmount():C}";

        public Order Order { get; set; }

        public DateTime? OrderDate => Order.OrderDate;

        public string OrderedDateLabel => IsQuote ? "Created:" : "Ordered:";

        public Guid OrderId => Order.OrderId;

        public string OrderLineDeliveryCharges => $"{Order.GetOrderLineDeliveryCharges():C}";

        public List<OrderLine> OrderLines => Order.OrderLines;

        public IList<IOrderLineViewModel> OrderLineViewModels
        {
            // Each read builds a new list from the array, so changes to that list leave the view
            // model's lines unchanged, though the elements are the same instances. Assignments are
            // discarded.
            get => mOrderLineViewModels.ToList();
            set { }
        }

        public long OrderNumber => Order.OrderNumber;

        public string OriginationBranch => Order.OriginationBranch.NullTrim();

        public string OtherCharge => $"{Order.GetOtherCharge():C}";

        public OrderPaymentType PaymentType => Order.PaymentType;

        public string PurchaseOrder
        {
            get => Order.PurchaseOrder;
            set => Order.PurchaseOrder = value;
        }

        public string QuoteExpirationDateWithPrompt => $"Expiration: {Order.QuoteExpirationDate:d}";

        public string ReleaseNumber
        {
            get => Order.ReleaseNumber.NullTrim();
            set => Order.ReleaseNumber = value;
        }

        public string Salesperson => Order.Salesperson.NullTrim();

        public int SequenceNumber => Order.SequenceNumber;

        /// <summary>
        /// Falls back to today's date in the default ToString() format when the order has no ship
        /// date.
        /// </summary>
        public string ShipDate => Order.ShipDate?.ToString("d") ?? DateTime.Today.ToString();

        public string ShipDateWithPrompt => "Ship: " + ShipDate;

        public string ShippedDateLabel => IsQuote ? (IsExpiredQuote ? "Expired:" : "Expires:") : "Shipped:";

        public string ShippingCity => Order.ShippingCity;

        public string ShippingName => Order.ShippingName;

        public string ShippingState => Order.ShippingState;

        public string ShippingZip => Order.ShippingZip;

        public string ShipVia => Order.ShipVia.Description.NullTrim();

        public string Terms => Order.Terms;

        public string Territory => Order.Territory.NullTrim();

        public string TotalCharges => $"{Order.GetTotalCharges():C}";

        public string TotalCustomerPortion => $"{Order.GetTotalCustomerPortion():C}";

        public decimal TotalExtendedPrice
        {
            get
            {
                var total = 0M;
                // When HasData reports no lines, the total stays 0.
                if (Order.OrderLines.HasData())
                {
                    // Only current lines count, and a missing extended price counts as zero; for
                    // example, current lines of 10.00, null and 5.50 total 15.50.
                    total = Order.OrderLines.Where(line => line.IsCurrent()).Sum(line => line.ExtendedPrice ?? 0M);
                }
                return total;
            }
        }

        public decimal TotalFeeAmount
        {
            get
            {
                var totalFee = default(decimal);
                if (Order.OrderLines != null)
                {
                    // Only fee lines that carry an actual extended price contribute, and fee lines
                    // without one are skipped. Unlike TotalExtendedPrice, this sum does not check
                    // whether a line is current.
                    totalFee = Order.OrderLines.Where(orderLine => orderLine.IsFeeLine && orderLine.ExtendedActualPrice.HasValue)
                        .Aggregate(totalFee, (current, orderLine) => current + orderLine.ExtendedActualPrice.Value);
                }

                return totalFee;
            }
        }

        public string TotalTax => $"{Order.GetTotalTax():C}";

        public string Type => Order.ToSpecificType();

        public override int CompareTo(object obj)
        {
            var other = (OrderViewModel)obj;
            // The other order's date is compared to this one's, so later order dates sort first,
            // and a missing date counts as DateTime.MinValue and sorts last. Ties fall to order
            // number and then sequence number, both ascending; for example, two orders with the
            // same date and number 100 put sequence 1 before sequence 2.
            var ret = (other.OrderDate ?? DateTime.MinValue).CompareTo(OrderDate ?? DateTime.MinValue);
            if (ret == 0)
            {
                ret = OrderNumber.CompareTo(other.OrderNumber);
                if (ret == 0)
                {
                    ret = SequenceNumber.CompareTo(other.SequenceNumber);
                }
            }

            return ret;
        }

        /// <summary>
        /// The master order view model owns the actual collection of sub-ViewModels. This lets the main
        /// product list bind and refresh properly, but the editing detail pages can still access the collection without
        /// making a copy of it first and breaking the communication.
        /// </summary>
        public IOrderLineViewModel[] GetOrderLineViewModels() => mOrderLineViewModels.ToArray();

        public void RefreshLines()
        {
            int? itemTypeToOrderLineSortDirection = null;
            var indexCounter = 0;
            // Only current lines get view models, and they keep their order from Order.OrderLines
            // because nothing is sorted here.
            var orderLines = Order.OrderLines.Where(line => line.IsCurrent()).ToList();

            // pre-allocates the array to prevent unnecessary re-sizing
            mOrderLineViewModels = new IOrderLineViewModel[orderLines.Count];

            foreach (var line in orderLines)
            {
                // create a view model out of the order line model loaded by the parent class.
                // this will be the ViewModel used throughout the order editing/viewing experience
                var olVm = OrderLineViewModelFactory.CreateOrderLineViewModel(line);

                // A line starts a group when it is the first line or when its item type's sort
                // direction differs from the previous line's. With directions A, A, B, A the flags
                // are true, false, true, true, so a direction that reappears later opens a new
                // group.
                var currentSortDirection = olVm.OrderLine.ItemType.ItemTypeToOrderLineSortDirection();

                olVm.IsFirstInGroup = itemTypeToOrderLineSortDirection == null
                                      || itemTypeToOrderLineSortDirection != currentSortDirection;
                // ListIndex always equals the line's slot in the array, starting at 0.
                olVm.ListIndex = indexCounter;

                itemTypeToOrderLineSortDirection = currentSortDirection;

                // add the view model to the list
                mOrderLineViewModels[indexCounter] = olVm;

                indexCounter++;
            }

            // Raised once after the whole array has been replaced, so bound lists read a fresh
            // copy.
            RaisePropertyChanged(() => OrderLineViewModels);
        }

        public void SetQuoteExpirationDate(DateTime date)
        {
            Order.QuoteExpirationDate = date;
            // Only QuoteExpirationDateWithPrompt is notified here. FormattedShipDate also shows
            // this date for quotes but gets no notification from this call.
            RaisePropertyChanged(() => QuoteExpirationDateWithPrompt);
        }

        public void SetShipDate(DateTime shipDate)
        {
            Order.ShipDate = shipDate;
            // Only ShipDateWithPrompt is notified here; ShipDate and FormattedShipDate get no
            // notification from this call.
            RaisePropertyChanged(() => ShipDateWithPrompt);
        }

        protected ILocalSettings LocalSettings => mLocalSettings.Value;
    }
}
