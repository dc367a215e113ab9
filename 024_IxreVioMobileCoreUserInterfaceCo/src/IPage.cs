/*
 * Contract for a page exposing its view model, messenger, navigation and helper, with Initialize
 * and a Register/Unregister pair for messages; ToPage returns a Xamarin.Forms Page.
 */
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms;
using Page = Xamarin.Forms.Page;

namespace IxreVio.MobileCore.UserInterface.Contracts
{
    public interface IPage
    {
        bool IsDetailPage { get; }

        IMessengerService Messenger { get; }
 
        INavigation Navigation { get; }

        int NumberOfPreviousPageToRemoveOnAppearing { get; set; }

        IPageHelper PageHelper { get; set; }

        IPageViewModel ViewModel { get; }

        void Initialize();

        void RegisterMessages();

        Page ToPage();

        void UnregisterMessages();
    }
}
