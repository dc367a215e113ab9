/*
 * Gives a derived view model its own TViewModelHelper, obtained from the current IoC provider
 * through GetInstanceWithoutCaching when the instance is created.
 */
using IxreVio.MobileCore.IocService;

namespace IxreVio.MobileCore.ViewModels
{
    public abstract class BaseHelperViewModel<TViewModelHelper> : BaseViewModel where TViewModelHelper : class
    {
        protected TViewModelHelper ViewModelHelper = IocServiceProvider.Current.GetInstanceWithoutCaching<TViewModelHelper>();
    }
}
