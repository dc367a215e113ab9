/*
 * Presents one supplier part's order history as display text plus child line view models. The
 * constructor walks the lines once, wrapping each in an OrderLineHistoryViewModel. It accumulates
 * the order count, the sales sums and the gas cylinder and volume totals, then fixes those totals
 * as formatted strings. CompareTo orders items by supplier, then by part, after the base
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class OrderHistoryViewModel : BaseViewModel, IOrderHistoryViewModel
    {
        public OrderHistoryViewModel(OrderHistory orderHistory)
        {
            // This must be assigned first, because the ItemType and IsGasItem reads in the loop
            // below go through OrderHistory.
            OrderHistory = orderHistory;

            // Used as a set of keys from FormatOrderNumber, built from order and sequence number,
            // so several lines sharing a key count as one order. A line with a different sequence
            // adds another.
            var orderNumbers = new Dictionary<string, string>();
            var totalOrderCount = 0;
            var totalCustomerPortion = 0m;
            var totalExtendedActualPrice = 0.0m;
            var totalReturnCount = 0;
            var totalShipCount = 0;
            var totalVolume = 0.0m;
            OrderHistoryLines = new List<OrderLineHistoryViewModel>();
            foreach (var orderLineHistory in OrderHistory.OrderLineHistory)
            {
                var orderLineHistoryViewModel = new OrderLineHistoryViewModel(orderLineHistory)
                {
                    ItemType = ItemType
                };
                OrderHistoryLines.Add(orderLineHistoryViewModel);

                var orderNumberAndSequence =
                    DataFormatter.FormatOrderNumber(orderLineHistory.OrderNumber, orderLineHistory.SequenceNumber);
                if (!orderNumbers.ContainsKey(orderNumberAndSequence))
                {
                    totalOrderCount += 1;
                    orderNumbers.Add(orderNumberAndSequence, orderNumberAndSequence);
                }

                // Null customer portions and prices are skipped and contribute nothing to their
                // totals.
                if (orderLineHistory.CustomerPortion != null)
                {
                    totalCustomerPortion += orderLineHistory.CustomerPortion.Value;
                }

                if (orderLineHistory.ExtendedActualPrice != null)
                {
                    totalExtendedActualPrice += orderLineHistory.ExtendedActualPrice.Value;
                }

                // The item type is the same for every line, so cylinders and volume are summed
                // either for all lines of a gas item or for none.
                if (IsGasItem)
                {
                    totalReturnCount = orderLineHistory.CylinderReturns + totalReturnCount;
                    totalShipCount = orderLineHistory.CylinderShips + totalShipCount;
                    totalVolume = orderLineHistory.Volume + totalVolume;
                }
            }

            TotalOrderCount = totalOrderCount;
            // TotalPrice sums CustomerPortion while TotalExtendedActualPrice sums
            // ExtendedActualPrice; both carry the same label. {0:C} formats with the current
            // culture's currency. Volume is rounded to an integer once, after summing.
            TotalPrice = string.Format("Total sales: {0:C}", totalCustomerPortion);
            TotalVolume = string.Format("Volume: {0:N0}", Convert.ToInt32(totalVolume));
            TotalShips = string.Format("Ships: {0:N0}", totalShipCount);
            TotalReturns = string.Format("Returns: {0:N0}", totalReturnCount);
            TotalExtendedActualPrice = string.Format("Total sales: {0:C}", totalExtendedActualPrice);
        }

        public string Description => string.Format("{0} {1}", OrderHistory.Description1.NullTrim(),
            OrderHistory.Description2.NullTrim()).NullTrim();

        public bool IsGasItem => ItemType == ItemType.Gas;
        public ItemType ItemType => OrderHistory.ItemType;
        public string Location => OrderHistory.Location.NullTrim();

        /// <summary>
        /// Uses the current culture's short date pattern; a missing date gives an empty string.
        /// </summary>
        public string MostRecentInvoiceDate =>
            OrderHistory.MostRecentInvoiceDate == null
                ? string.Empty
                : OrderHistory.MostRecentInvoiceDate.Value.ToString("d");

        public OrderHistory OrderHistory { get; set; }

        public List<OrderLineHistoryViewModel> OrderHistoryLines { get; set; }

        /// <summary>
        /// Builds a new list on every read, newest invoice first. Lines without an invoice date
        /// carry DateTime's default value and so sort last.
        /// </summary>
        public List<OrderLineHistoryViewModel> OrderHistoryLinesByInvoiceDate => OrderHistoryLines
            .OrderByDescending(line => line.InvoiceDateTime).ToList();

        public string Part => OrderHistory.Part.NullTrim();
        public string Supplier => OrderHistory.Supplier.NullTrim();
        public string SupplierPart => string.Format("{0} {1}", Supplier, Part).ToUpper();
        public string TotalExtendedActualPrice { get; }
        public int TotalOrderCount { get; private set; }
        public string TotalOrders => string.Format("Orders: {0:N0}", TotalOrderCount);
        public string TotalPrice { get; private set; }
        public string TotalReturns { get; private set; }
        public string TotalShips { get; private set; }
        public string TotalVolume { get; private set; }
        /// <summary>
        /// obj is cast only after the base comparison ties, and must then be an
        /// OrderHistoryViewModel.
        /// </summary>
        public override int CompareTo(object obj) {
            int result = base.CompareTo(obj);
            if (result == 0) {
                var orderHistoryViewModel = (OrderHistoryViewModel) obj;
                result = String.Compare(Supplier, orderHistoryViewModel.Supplier,
                    StringComparison.CurrentCulture);
                if (result == 0) {
                    result = String.Compare(Part, orderHistoryViewModel.Part,
                        StringComparison.CurrentCulture);
                }
            }
            return result;
        }
    }
}
