using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxreVio.MobileCore.IocService.Contracts;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;

using TimsSharedResources;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AddProspectPage : BaseContentPage
	{
   
    }
}
