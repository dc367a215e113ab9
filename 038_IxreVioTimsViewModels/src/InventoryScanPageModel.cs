/*
 * Holds two values for the inventory scan page: a scanning-for-order flag and an Order.
 */
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class InventoryScanPageModel
    {
        public bool IsScanningForOrder { get; set; }
        public Order Order { get; set; }
    }
}
