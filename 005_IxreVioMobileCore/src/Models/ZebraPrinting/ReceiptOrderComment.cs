/*
 * One comment on a receipt order; its constructor sets the three strings to empty, while
 * CommentType keeps its enum default value.
 */
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptOrderComment
    {
        public ReceiptOrderComment()
        {
            Comment = string.Empty;
            LineNumber = string.Empty;
            TieLine = string.Empty;
        }

        public string Comment { get; set; }

        public OrderCommentType CommentType { get; set; }

        public string LineNumber { get; set; }

        public string TieLine { get; set; }
    }
}
