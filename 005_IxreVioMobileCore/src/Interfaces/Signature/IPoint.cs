/*
 * Gives X and Y coordinates as doubles through getter methods.
 */
namespace IxreVio.MobileCore.Interfaces.Signature
{
    public interface IPoint
    {
        double GetXPos();

        double GetYPos();
    }
}
