/*
 * Code-behind for a popup page whose constructor only builds the layout declared in its XAML,
 * which is compiled at build time.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.ViewModels.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderConfirmationPage : BaseContentPagePopup
    {
        public OrderConfirmationPage()
        {
            // Creates the controls declared in the paired XAML, so none of them exist before this
            // call.
            InitializeComponent();
        }
    }
}
