/*
 * A ReceiptOrderNote subtype with no added members; Body and Title default to empty.
 */
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptOrderLineNote : ReceiptOrderNote
    {
    }
}
