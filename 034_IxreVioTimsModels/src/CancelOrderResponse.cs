/*
 * Result of a cancel request: whether it succeeded and whether the order was locked.
 */
namespace IxreVio.Tims.Models
{
    public class CancelOrderResponse
    {
        public bool IsOrderLocked { get; set; }
        public bool IsSuccess { get; set; }

    }
}
