/*
 * Contract for building blocks from block settings. GetBlock produces a TBlock for the given
 * printer information, with an optional position and left justification by default.
 * GetSectionBlock produces a block parameterized by a contained block type and its settings type.
 * Top and bottom padding are exposed.
 */
using IxreVio.MobileCore.Models.ZebraPrinting;

namespace IxreVio.MobileCore.Interfaces.ZebraPrinting
{
    public interface IReceiptBlockInfo<out TBlock, TBlockInfo> where TBlock : class, IBlock where TBlockInfo : class, IBlockInfo
    {
        TBlock GetBlock(PrinterInfo printerInfo, Position position = null, BlockJustification blockJustification = BlockJustification.Left);
        int GetBottomPadding();
        IBlock GetSectionBlock<TContainedBlock, TContainedBlockInfo>(Position position, PrinterInfo printerInfo, BlockJustification blockJustification = BlockJustification.Left)
            where TContainedBlock : class, IBlock
            where TContainedBlockInfo : class, IBlockInfo;
        int GetTopPadding();
    }
}
