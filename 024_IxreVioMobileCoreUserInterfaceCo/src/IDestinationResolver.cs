/*
 * Maps a DestinationMappings target to a page instance or page type, and wraps a page in a
 * NavigationPage.
 */
using Xamarin.Forms;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.UserInterface.Contracts
{
    public interface IDestinationResolver
    {
        NavigationPage CreateNavigationPage(Page childPage);

        IPage ResolveDestination(DestinationMappings target, object data);

        System.Type GetPageType(DestinationMappings target);
    }
}
