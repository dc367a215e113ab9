using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.RefreshData;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels.Contracts;
using System;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.ViewModels
{
    /// <summary>
    /// The base class for all record based TIMS page view model classes.
    /// </summary>
    /// <typeparam name="TListObject">List object type.</typeparam>
    /// <typeparam name="TRefreshMessage">Refresh message object type.</typeparam>
    public abstract class BaseRefreshListPageViewModel<TListObject, TRefreshMessage>
        : BaseListPageViewModel<TListObject>
        where TListObject : class, ISelectableViewModel, IComparable
        where TRefreshMessage : class
    {
        #region Fields (Non-Constants)

        /// <summary>
        /// True while a pull to refresh is in progress.
        /// </summary>
        private bool mIsPullToRefreshing;

        /// <summary>
        /// RelayCommand for refreshing this page.
        /// </summary>
        private TimsRelayCommand mRefreshCommand;

        #endregion

        #region Fields (Readonly)

        /// <summary>
        /// Refresh Data ServiceProxy.
        /// </summary>
        private readonly LazyDependency<IRefreshDataServiceProxy> mRefreshDataServiceProxy
            = new LazyDependency<IRefreshDataServiceProxy>();

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        protected BaseRefreshListPageViewModel()
        {
            // Tap-to-refresh is off by default. Subclasses opt in by setting it to true.
            ExecuteTapToRefresh = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// True if this page should show a tap to refresh control when there is no data to display.
        /// </summary>
        public bool ExecuteTapToRefresh { get; set; }

        /// <summary>
        /// Flag to indicate the page is in the process of refreshing itself by setting PullToRefreshing from the UI.
        /// </summary>
        public bool IsPullToRefreshing
        {
            get => mIsPullToRefreshing;
            set => Set(() => IsPullToRefreshing, ref mIsPullToRefreshing, value);
        }

        /// <summary>
        /// Flag to indicate the page is in the process of refreshing itself.
        /// </summary>
        public virtual bool IsRefreshing =>
            (CheckRefreshingProperty != null && CheckRefreshingProperty.Invoke()) || IsPullToRefreshing;

        /// <summary>
        /// RelayCommand for refreshing this page.
        /// </summary>
        public TimsRelayCommand RefreshCommand
        {
            get
            {
                return mRefreshCommand
                    ?? (mRefreshCommand = new TimsRelayCommand(
                async () =>
                {
                    // The action lock prevents overlapping refreshes.
                    if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mRefreshCommand.Name)))
                    {
                        return;
                    }

                    RaiseRefreshProperties();

                    try
                    {
                        await RefreshData().ConfigureAwait(false);
                    }
                    finally
                    {
                        // IsPullToRefreshing is cleared on the main thread because the UI's pull
                        // control binds to it. Clearing it only after RefreshData returns keeps the
                        // spinner visible during the request.
                        ThreadCoordinator.BeginInvokeOnMainThread(
                            () =>
                            {
                                IsPullToRefreshing = false;
                                _RaiseRefreshProperties();
                            });

                        // The delayed unlock keeps rapid repeat pulls from re-triggering right after a
                        // refresh finishes, whether or not RefreshData throws.
                        ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(RefreshCommand.Name));
                    }
                }));
            }
        }

        /// <summary>
        /// Refresh text.
        /// </summary>
        public virtual string RefreshText => string.Empty;

        /// <summary>
        /// True if the TapToRefresh control should be shown.
        /// </summary>
        public virtual bool ShowTapToRefresh => ExecuteTapToRefresh && ListItems.Count == 0 && !IsRefreshing;

        /// <summary>
        /// Callback that should be called from the load refresh data function. This method should perform any work
        /// needed to process the message and then notify the page that data is loaded by calling 
        /// RaiseRefreshDataProperties().
        /// </summary>
        /// <param name="message">Data message.</param>
        public abstract void LoadRefreshedData(TRefreshMessage message);

        /// <summary>
        /// Handle an authorization failure.
        /// </summary>
        /// <param name="forwardNavigationAction">The action to execute to navigation back to the original page.</param>
        public override void HandleAuthorizationFailure(Action<DestinationMappings, object> forwardNavigationAction)
        {
            RaiseRefreshProperties();
            base.HandleAuthorizationFailure(forwardNavigationAction);
        }

        /// <summary>
        /// Raise property changed events for the refresh controls.
        /// </summary>
        public virtual void RaiseRefreshProperties()
        {
            // Property change events are marshalled to the main thread, so callers can raise them
            // from background continuations.
            ThreadCoordinator.BeginInvokeOnMainThread(_RaiseRefreshProperties);
        }

        /// <summary>
        /// Refresh the page.
        /// </summary>
        /// <returns>Awaitable task.</returns>
        public virtual Task RefreshData()
        {
            // This returns an already-completed task, so the default refresh does nothing.
            return Task.FromResult((Task)null);
        }

        /// <summary>
        /// Register multiple messages using the Messenger service.
        /// </summary>
        public override void RegisterMessages()
        {
            base.RegisterMessages();

            SetLoadDataFunction();
        }

        /// <summary>
        /// Unregister any Messenger messages.
        /// </summary>
        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            RefreshDataServiceProxy.ClearLoadDataFunction();
        }

        /// <summary>
        /// Raise property changed events for the refresh controls.
        /// </summary>
        private void _RaiseRefreshProperties()
        {
            RaisePropertyChanged(() => IsRefreshing);
            RaisePropertyChanged(() => RefreshText);

            // ShowTapToRefresh is raised only when the feature is enabled, because otherwise it is
            // always false.
            if (ExecuteTapToRefresh)
            {
                RaisePropertyChanged(() => ShowTapToRefresh);
            }
        }

        /// <summary>
        /// Invoke the refresh function.
        /// </summary>
        /// <param name="data">Data associated with the invoke.</param>
        /// <returns>True if the invoke was handled.</returns>
        private bool _ProcessLoadRefreshData(object data)
        {
            bool result = false;

            // Data of any other type returns false, which leaves it for another handler. A match
            // returns true right away, even though processing happens later on the main thread.
            if (data is TRefreshMessage message)
            {
                result = true;

                ThreadCoordinator.BeginInvokeOnMainThread(
                    () =>
                    {
                        LoadRefreshedData(message);
                        _RaiseRefreshProperties();
                    });
            }

            return result;
        }

        #endregion

        /// <summary>
        /// The function used to check if the page is currently refreshing.
        /// </summary>
        protected Func<bool> CheckRefreshingProperty { get; set; }

        /// <summary>
        /// The function used to refresh the page.
        /// </summary>
        protected Func<object, bool> LoadDataFunction => _ProcessLoadRefreshData;

        /// <summary>
        /// Refresh Data ServiceProxy.
        /// </summary>
        protected IRefreshDataServiceProxy RefreshDataServiceProxy => mRefreshDataServiceProxy.Value;

        /// <summary>
        /// Set Refresh DataServiceProxy load data function.
        /// </summary>
        protected virtual void SetLoadDataFunction()
        {
            // Subclasses override this to register with a different proxy. The paginated subclass
            // registers with the paginated proxy instead of this one.
            RefreshDataServiceProxy.SetLoadDataFunction(LoadDataFunction);
        }
    }
}
