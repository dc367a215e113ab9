/*
 * Contract for forcing the screen into portrait or landscape orientation.
 */
namespace IxreVio.MobileCore.UserInterface.Contracts
{
    public interface IOrientationManager
    {
        void ForcePortrait();

        void ForceLandscape();
    }
}
