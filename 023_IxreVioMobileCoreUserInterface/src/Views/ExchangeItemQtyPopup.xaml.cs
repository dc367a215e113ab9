/*
 * XAML-built popup whose field-unfocus override drops focus from the quantity entry.
 */
using Xamarin.Forms.Xaml;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public partial class ExchangeItemQtyPopup : BasePopup
    {
        public ExchangeItemQtyPopup()
        {
            // Must run first, since it creates QtyEntry used below.
            InitializeComponent();
        }

        public override void UnfocusFields()
        {
            QtyEntry.Unfocus();
        }
    }
}
