/*
 * Contract for a positioned layout block in a receipt. It reports its width, height and the
 * coordinates that follow it, and it can be shifted, justified or copied at a new position. It
 * renders itself to ReceiptMarkup or to a string.
 */
using IxreVio.MobileCore.Models.ZebraPrinting;

namespace IxreVio.MobileCore.Interfaces.ZebraPrinting
{
    public interface IBlock
    {
        Position Position { get; set; }
        void AdjustHorizontalPosition(int xPositionOffset);
        void AdjustVerticalPosition(int yPositionOffset);
        void CoerceCenterJustification();
        void CoerceRightJustification();
        IBlock Copy<TBlock>() where TBlock : IBlock;
        int GetFollowingXPosition();
        int GetFollowingYPosition();
        int GetHeight();
        ReceiptMarkup GetReceiptMarkup();
        int GetWidth();
        void Justify(BlockJustification blockJustification);
        string ToString();
        IBlock UpdatePosition<TBlock>(Position position) where TBlock : IBlock;
    }
}
