/*
 * Request that sends a batch of delivery receipts to be saved.
 */
using IxreVio.MobileCore.Models.ZebraPrinting;

namespace IxreVio.Tims.Models
{
    public class SaveReceiptsRequest
    {
        public DeliveryReceipt[] Receipts { get; set; }
    }
}
