/*
 * Receipt content as four typed block lists that can be combined with +. The operator builds a new
 * markup whose lists come from _AddLists. That helper concatenates when both sides have a list,
 * hands back the existing list when only one side has one, and gives null when neither does.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class ReceiptMarkup
    {
        public List<ReceiptMarkupBoxBlock> BoxBlocks { get; set; }
        public List<ReceiptMarkupImageBlock> ImageBlocks { get; set; }
        public List<ReceiptMarkupPageBreakBlock> PageBreakBlocks { get; set; }
        public List<ReceiptMarkupTextBlock> TextBlocks { get; set; }

        /// <summary>
        /// Both operands must be non-null, because each of their lists is read directly.
        /// </summary>
        public static ReceiptMarkup operator +(ReceiptMarkup firstReceiptMarkup, ReceiptMarkup secondReceiptMarkup)
        {
            return new ReceiptMarkup
            {
                BoxBlocks = _AddLists(firstReceiptMarkup.BoxBlocks, secondReceiptMarkup.BoxBlocks),
                ImageBlocks = _AddLists(firstReceiptMarkup.ImageBlocks, secondReceiptMarkup.ImageBlocks),
                PageBreakBlocks = _AddLists(firstReceiptMarkup.PageBreakBlocks, secondReceiptMarkup.PageBreakBlocks),
                TextBlocks = _AddLists(firstReceiptMarkup.TextBlocks, secondReceiptMarkup.TextBlocks)
            };
        }

        private static List<TReceiptMarkupBlock> _AddLists<TReceiptMarkupBlock>(List<TReceiptMarkupBlock> firstReceiptMarkupBlock, List<TReceiptMarkupBlock> secondReceiptMarkupBlock) where TReceiptMarkupBlock : ReceiptMarkupBlock
        {
            List<TReceiptMarkupBlock> result;

            if (firstReceiptMarkupBlock != null && secondReceiptMarkupBlock != null)
            {
                // Concat keeps order, first then second: [A, B] plus [C] gives a new list [A, B,
                // C].
                result = firstReceiptMarkupBlock.Concat(secondReceiptMarkupBlock).ToList();
            }
            else if (firstReceiptMarkupBlock != null)
            {
                // The same list object is returned without copying, so later changes to it show in
                // both markups.
                result = firstReceiptMarkupBlock;
            }
            else if (secondReceiptMarkupBlock != null)
            {
                result = secondReceiptMarkupBlock;
            }
            else
            {
                result = null;
            }

            return result;
        }
    }
}
