/*
 * Signature data for a receipt: footer lines, image bytes and SignaturePoint entries, each set to
 * empty by the constructor so none is null on a new instance.
 */
using IxreVio.MobileCore.Core;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptSigneeInformation
    {
        public ReceiptSigneeInformation()
        {
            SignatureFooters = new List<string>();
            SignatureImage = new byte[0];
            SignaturePoints = new List<SignaturePoint>();
        }

        public List<string> SignatureFooters { get; set; }

        public byte[] SignatureImage { get; set; }

        public List<SignaturePoint> SignaturePoints { get; set; }
    }
}
