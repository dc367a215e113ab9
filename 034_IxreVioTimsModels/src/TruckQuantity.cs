/*
 * Seven decimal counters for goods on a truck, each zero until set; TotalOnTruck is stored, not
 * derived from the others.
 */
namespace IxreVio.Tims.Models
{
    public class TruckQuantity
    {
        public decimal Committed { get; set; }
        public decimal Delivered { get; set; }
        public decimal Loaded { get; set; }
        public decimal Reconciled { get; set; }
        public decimal Returned { get; set; }
        public decimal TotalOnTruck { get; set; }
        public decimal Unloaded { get; set; }
    }
}
