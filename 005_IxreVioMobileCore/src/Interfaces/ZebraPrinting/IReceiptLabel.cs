/*
 * Contract for a receipt built as an ordered list of blocks for one printer, with a current
 * horizontal position and a vertical spacing between blocks. Blocks come from block settings, from
 * multi-line text with font, padding and justification, or from section blocks. Another label can
 * be appended, optionally with a page-break separator. The whole label renders to ReceiptMarkup or
 * to a string.
 */
using IxreVio.MobileCore.Models.ZebraPrinting;
using System.Collections.Generic;

namespace IxreVio.MobileCore.Interfaces.ZebraPrinting
{
    public interface IReceiptLabel
    {
        List<IBlock> Blocks { get; }
        int CurrentXPosition { get; }
        PrinterInfo PrinterInfo { get; }
        int VerticalBlockSpacing { get; }

        void Add<TBlock, TBlockInfo>(IReceiptBlockInfo<TBlock, TBlockInfo> receiptBlockInfo, BlockJustification blockJustification = BlockJustification.Left)
            where TBlock : class, IBlock
            where TBlockInfo : class, IBlockInfo;
        void AddMultiLineTextBlocks(List<string> textLines, ZplFont font, ZplTextJustification justification, int topPadding, int bottomPadding, BlockJustification blockJustification, bool supportBoldHtmlTags);
        void AddSectionBlock<TContainedBlock, TContainedBlockInfo>(IBlockInfo sectionBlockInfo, int sectionTopPadding, BlockJustification blockJustification = BlockJustification.Left)
            where TContainedBlock : class, IBlock
            where TContainedBlockInfo : class, IBlockInfo;
        void Append(IReceiptLabel receiptLabel, bool includePageBreakDelineator);
        ReceiptMarkup ToReceiptMarkup();
        string ToString();
    }
}
