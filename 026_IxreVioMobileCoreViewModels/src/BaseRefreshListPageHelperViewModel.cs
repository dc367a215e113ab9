using System;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.MobileCore.ViewModels
{
    /// <summary>
    /// Base refresh list page view model with a helper view model.
    /// </summary>
    /// <typeparam name="TListObject">List item type.</typeparam>
    /// <typeparam name="TRefreshMessage">Refresh message type.</typeparam>
    /// <typeparam name="TViewModelHelper">View model helper type.</typeparam>
    public abstract class BaseRefreshListPageHelperViewModel<TListObject, TRefreshMessage, TViewModelHelper> :
        BaseRefreshListPageViewModel<TListObject, TRefreshMessage>
        where TListObject : class, ISelectableViewModel, IComparable 
        where TRefreshMessage : class
        where TViewModelHelper : class
    {
        /// <summary>
        /// Refresh helper view model.
        /// </summary>
        protected TViewModelHelper ViewModelHelper = IocServiceProvider.Current.GetInstanceWithoutCaching<TViewModelHelper>();
    }
}
