/*
 * List-page base that also gives each instance a TViewModelHelper, obtained from the current IoC
 * provider through GetInstanceWithoutCaching when the instance is created.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.MobileCore.ViewModels
{
    public abstract class BaseListPageHelperViewModel<TListObject, TViewModelHelper> : BaseListPageViewModel<TListObject>
        where TListObject : class, ISelectableViewModel, System.IComparable
        where TViewModelHelper : class
    {
        protected TViewModelHelper ViewModelHelper = IocServiceProvider.Current.GetInstanceWithoutCaching<TViewModelHelper>();
    }
}
