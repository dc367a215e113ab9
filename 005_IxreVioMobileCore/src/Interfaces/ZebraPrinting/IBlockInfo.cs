/*
 * Contract for block layout settings: a position plus four margins, and a generic Clone that
 * returns the same concrete settings type.
 */
using IxreVio.MobileCore.Models.ZebraPrinting;

namespace IxreVio.MobileCore.Interfaces.ZebraPrinting
{
    public interface IBlockInfo
    {
        int BottomMargin { get; set; }
        int LeftMargin { get; set; }
        Position Position { get; set; }
        int RightMargin { get; set; }
        int TopMargin { get; set; }

        TBlockInfo Clone<TBlockInfo>(TBlockInfo blockInfo) where TBlockInfo : class, IBlockInfo;
    }
}
