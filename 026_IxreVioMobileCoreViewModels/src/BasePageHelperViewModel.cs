/*
 * Page view model base whose instances each get a TViewModelHelper from the current IoC provider
 * via GetInstanceWithoutCaching.
 */
using IxreVio.MobileCore.IocService;

namespace IxreVio.MobileCore.ViewModels
{
    public abstract class BasePageHelperViewModel<TViewModelHelper> : BasePageViewModel where TViewModelHelper : class
    {
        protected TViewModelHelper ViewModelHelper = IocServiceProvider.Current.GetInstanceWithoutCaching<TViewModelHelper>();
    }
}
