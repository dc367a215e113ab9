/*
 * A receipt note with a title and a body, both empty strings on a new instance.
 */
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptOrderNote
    {
        public ReceiptOrderNote()
        {
            Body = string.Empty;
            Title = string.Empty;
        }

        public string Body { get; set; }

        public string Title { get; set; }
    }
}
