/*
 * Grid-based view whose child layout is declared in XAML and compiled at build time.
 */
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryChargeContractDetailsView : Grid
    {
        public DeliveryChargeContractDetailsView()
        {
            // Loads the XAML-declared children into this Grid; named elements stay unset until it
            // runs.
            InitializeComponent();
        }
    }
}
