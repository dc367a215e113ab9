/*
 * Passes the two fixed strings "TAG ID" and "SERIAL" to the ToggleGridBase constructor and adds
 * nothing else.
 */
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class ToggleGridAcm: ToggleGridBase
    {
        public ToggleGridAcm() : base("TAG ID", "SERIAL")
        {
        }
    }
}
