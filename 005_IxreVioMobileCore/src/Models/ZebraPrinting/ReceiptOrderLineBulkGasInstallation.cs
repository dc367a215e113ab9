/*
 * Bulk gas installation details for an order line: a description and notes, both set to empty so
 * neither is null on a new instance.
 */
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptOrderLineBulkGasInstallation
    {
        public ReceiptOrderLineBulkGasInstallation()
        {
            Notes = new ReceiptOrderLineNote[0];
            Description = string.Empty;
        }

        public string Description { get; set; }

        public ReceiptOrderLineNote[] Notes { get; set; }
    }
}
