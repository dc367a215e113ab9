using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// A switch whose platform renderer labels its states Yes and No.
    /// </summary>
    public class YesNoSwitch : Switch
    {
    }
}
