/*
 * Popup view from compiled XAML that moves keyboard focus onto or off its single volume entry when
 * a caller names that field or asks to unfocus.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CylinderVolumePopup : BasePopup
    {
        public CylinderVolumePopup()
        {
            InitializeComponent();
        }

        public override void FocusField(string fieldName)
        {
            // Only the exact name "volume" is matched; any other name is ignored.
            if (fieldName == "volume")
                VolumeEntry.Focus();
        }

        public override void UnfocusFields()
        {
            VolumeEntry.Unfocus();
        }
    }
}
