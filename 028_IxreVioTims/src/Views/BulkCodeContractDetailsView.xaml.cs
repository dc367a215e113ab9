/*
 * Code-behind for a Grid whose contents come from compiled XAML; constructing it only loads that
 * markup.
 */
using IxreVio.MobileCore.UserInterface;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BulkCodeContractDetailsView : Grid
    {
        public BulkCodeContractDetailsView()
        {
            // Without this call, none of the markup's child elements are created.
            InitializeComponent();
        }
    }
}
