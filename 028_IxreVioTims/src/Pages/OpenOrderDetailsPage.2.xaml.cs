using IxreVio.MobileCore.UserInterface.Pages;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class OpenOrderDetailsPage : BaseContentPage {}
}
