/*
 * A ReceiptMarkupBlock carrying text plus its font type, height, width and weight, justification
 * and maximum width, all plain settable values with no defaults set here.
 */
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptMarkupTextBlock : ReceiptMarkupBlock
    {
        public int FontHeight { get; set; }

        public string FontType { get; set; }

        public int FontWeight { get; set; }

        public int FontWidth { get; set; }

        public int Justification { get; set; }

        public int MaxWidth { get; set; }

        public string Text { get; set; }
    }
}
