/*
 * Same shape and defaults as ReceiptOrderComment, with no members of its own.
 */
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptOrderLineComment : ReceiptOrderComment
    {
    }
}
