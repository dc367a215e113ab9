using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// One order on the current truck, grouped in the list by its handheld status.
    /// </summary>
    public class TruckOrderViewModel : BaseViewModel
    {
        public TruckOrderViewModel(TruckOrder order)
        {
            Order = order;
        }

        public string HandheldOrderStatus => Order.HandheldOrderStatus.ToDescription();

        /// <summary>
        /// Set by the list page for the first order of each status, which shows the status heading.
        /// </summary>
        public bool IsFirstInGrouping { get; set; }

        public TruckOrder Order { get; }

        /// <summary>
        /// Orders group by status in the enum's order, then by order and sequence number.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var other = ((TruckOrderViewModel)obj).Order;
            var result = Order.HandheldOrderStatus.CompareTo(other.HandheldOrderStatus);
            if (result == 0)
            {
                result = Order.OrderNumber.CompareTo(other.OrderNumber);
            }
            return result == 0 ? Order.SequenceNumber.CompareTo(other.SequenceNumber) : result;
        }
    }
}
