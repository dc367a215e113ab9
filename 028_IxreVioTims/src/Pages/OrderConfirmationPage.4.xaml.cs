using IxreVio.MobileCore.UserInterface;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Extensions;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlFilePath( "Pages/OrderConfirmationPage.xaml" )]
    public partial class OrderConfirmationPage : BaseContentPagePopup
    {
    }
}
