/*
 * Popup with a lot number entry and a volume entry, exposed through public properties and
 * unfocused together on request.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Common;

namespace IxreVio.MobileCore.UserInterface.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CylinderVolumeLotPopup : BasePopup
    {
        public CUEntry LotNumberField { get; set; }
        public CUEntry VolumeField { get; set; }

        public CylinderVolumeLotPopup()
        {
            InitializeComponent();

            // These assignments must follow InitializeComponent, which creates the named XAML
            // elements; before it the properties would stay null.
            VolumeField = VolumeEntry;
            LotNumberField = LotNumberEntry;
        }

        public override void UnfocusFields()
        {
            LotNumberLabel.Unfocus();
            VolumeLabel.Unfocus();
            LotNumberEntry.Unfocus();
            VolumeEntry.Unfocus();
        }
    }
}
