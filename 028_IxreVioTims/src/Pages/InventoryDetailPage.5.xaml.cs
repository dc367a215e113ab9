using Acr.UserDialogs;
using IxreVio.MobileCore.UserInterface.Pages;
using Xamarin.Forms;
using IxreVio.Tims.ServiceProxies.Contracts.Requests.Pricing;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.UserInterface.Converters;

namespace IxreVio.Tims.Pages
{
    public partial class InventoryDetailPage : BaseContentPage
    {
    }
}
