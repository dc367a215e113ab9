using IxreVio.MobileCore.UserInterface.Pages;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlFilePath("Pages/OpenOrderDetailsPage.xaml")]
    public partial class OpenOrderDetailsPage : BaseContentPage {}
}
