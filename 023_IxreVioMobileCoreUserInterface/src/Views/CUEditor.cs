using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// Adds nothing to Editor beyond a distinct type.
    /// </summary>
    public class CUEditor : Editor
    {
    }
}
