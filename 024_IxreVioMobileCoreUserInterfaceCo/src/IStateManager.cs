/*
 * Holds the current page's view model as shared state.
 */
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.MobileCore.UserInterface.Contracts
{
    public interface IStateManager
    {
        IPageViewModel CurrentPageViewModel { get; set; }
    }
}
