/*
 * Wraps the requested truck orders as an array of TruckOrder.
 */
namespace IxreVio.Tims.Models
{
    public class TruckOrdersResponse
    {
        public TruckOrder[] TruckOrders { get; set; }
    }
}
