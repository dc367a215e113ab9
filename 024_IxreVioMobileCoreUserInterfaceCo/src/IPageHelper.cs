/*
 * Contract for a page helper that sets the page, navigates by request, checks root status and
 * handles appearing.
 */
using IxreVio.MobileCore.Models;

namespace IxreVio.MobileCore.UserInterface.Contracts
{
    public interface IPageHelper
    {
        bool IsRootPage();

        void Navigate(NavigationRequest navigationRequest);

        void OnPageAppearing(int numberOfPreviousPagesToRemove = 0);

        void SetPage(IPage page);
    }
}
