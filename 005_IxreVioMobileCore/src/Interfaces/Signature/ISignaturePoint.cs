/*
 * Adds settable float coordinates and an emptiness check to IPoint.
 */
namespace IxreVio.MobileCore.Interfaces.Signature
{
    public interface ISignaturePoint : IPoint
    {
        float XPos { get; set; }

        float YPos { get; set; }

        bool IndicatesPointFEmpty();
    }
}
