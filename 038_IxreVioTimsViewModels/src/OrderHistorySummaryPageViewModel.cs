/*
 * Shows a summary of a customer's order history and runs manual refreshes of it. Initialize and
 * every successful OrderHistoryRefreshedMessage go through _LoadData. _LoadData keeps the
 * histories in mOrderHistories, rebuilds SummaryViewModel and syncs IsRefreshing with the
 * customer's shared refresh flag on the main thread. The right nav bar icon runs
 * RefreshDataAction, which is guarded by IsRefreshing and the action lock. It shows a loading
 * dialog while the orders manager retrieves history, then releases the lock with a delay and
 * passes the error code on to authorization handling. UnregisterMessages removes the subscription
 * that RegisterMessages adds.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
    public class OrderHistorySummaryPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        #region View Model Properties

        public OrderHistorySummaryViewModel SummaryViewModel { get; set; }

        private bool mIsRefreshing;
        /// <summary>
        /// RefreshText is derived from IsRefreshing, so its change is raised on every set, even
        /// when Set finds the value unchanged.
        /// </summary>
        public bool IsRefreshing
        {
            get { return mIsRefreshing; }
            set
            {
                Set(ref mIsRefreshing, value);
                RaisePropertyChanged(() => RefreshText);
            }
        }

        private TimsRelayCommand mOrderHistoryCommand;
        public TimsRelayCommand OrderHistoryCommand
        {
            get
            {
                // Created once, on first access. The lambda reads mOrderHistoryCommand.Name, which
                // has been assigned by the time the command runs.
                return mOrderHistoryCommand ?? (mOrderHistoryCommand = new TimsRelayCommand(() =>
                {
                    if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mOrderHistoryCommand.Name)))
                    {
                        NavigateForward(DestinationMappings.OrderHistoryPage);
                    }
                }));
            }
        }

        /// <summary>
        /// The text depends on IsRefreshing and on the customer's last order-history refresh date.
        /// </summary>
        public string RefreshText
        {
            get { return DataFormatter.FormatRefreshText(IsRefreshing, CurrentCustomer.Instance.LastRefreshDates[RefreshType.RefreshTypeOrderHistory]); }
        }

        private TimsRelayCommand mRightNavBarIconCommand;
        public TimsRelayCommand RightNavBarIconCommand
        {
            // Cached like OrderHistoryCommand. RefreshDataAction also uses this command's Name to
            // build its lock URI.
            get { return mRightNavBarIconCommand ?? (mRightNavBarIconCommand = new TimsRelayCommand(RefreshDataAction)); }
        }

        #endregion

        #region Views

        public void Initialize()
        {
            PageTitle = "Order History Summary";

            ShowRightNavBarIcon = true;
            RightNavBarImageSource = "SynchWhite.svg";

            // Passes a new message, so the summary is built from its Value or, when that is null,
            // from the stored history.
            _LoadData(new OrderHistoryRefreshedMessage());
        }

        public override void OnPageAppearing()
        {
            base.OnPageAppearing();

            // Re-reads the shared flag each time the page appears, since a refresh started
            // elsewhere, such as RefreshData on the list page, may have changed it while this page
            // was hidden.
            ThreadCoordinator.BeginInvokeOnMainThread(() => IsRefreshing = CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrderHistory]);
        }
        #endregion

        #region Messages

        public override void RegisterMessages()
        {
            base.RegisterMessages();

            // There is no separate authorization branch here: any message whose IsSuccess is false
            // shows the failure dialog.
            Messenger.Register<OrderHistoryRefreshedMessage>(this, message =>
            {
                if (message.IsSuccess)
                {
                    _LoadData(message);
                }
                else
                {
                    DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = message.Message, Title = "Order History Refresh Failure" });
                }
            });
        }

        public override void UnregisterMessages()
        {
            base.UnregisterMessages();

            // Removes this page's handler for that message type, so it stops reacting to refreshes
            // once unregistered.
            Messenger.Unregister<OrderHistoryRefreshedMessage>(this);
        }

        private void _LoadData(OrderHistoryRefreshedMessage refreshedMessage)
        {
            // A null Value falls back to the stored history for the current customer, and the
            // result is kept in the field.
            mOrderHistories = refreshedMessage.Value ?? OrderHistoryDataAccess.SelectByIndex(CurrentCustomer.Instance.CustomerId);

            SummaryViewModel = new OrderHistorySummaryViewModel(mOrderHistories);

            // SummaryViewModel is an auto-property, so the change is raised explicitly for
            // bindings.
            RaisePropertyChanged(() => SummaryViewModel);

            // Dispatched to the main thread because IsRefreshing raises bound property changes.
            ThreadCoordinator.BeginInvokeOnMainThread(() => IsRefreshing = CurrentCustomer.Instance.RefreshTypes[RefreshType.RefreshTypeOrderHistory]);
        }

        #endregion

        #region Dependencies

        private readonly LazyDependency<IOrderHistoryDataAccess> mOrderHistoryDataAccess = new LazyDependency<IOrderHistoryDataAccess>();
        protected IOrderHistoryDataAccess OrderHistoryDataAccess { get { return mOrderHistoryDataAccess.Value; } }

        private readonly LazyDependency<IOrdersManager> mOrdersManager = new LazyDependency<IOrdersManager>();
        protected IOrdersManager OrdersManager { get { return mOrdersManager.Value; } }

        #endregion

        /// <summary>
        /// Guards on this page's own IsRefreshing plus the action lock, not on the shared flag that
        /// RefreshData on the list page sets.
        /// </summary>
        private async void RefreshDataAction()
        {
            if(!IsRefreshing && ActionLockCoordinator.CanActionExecute(BuildActionUri(RightNavBarIconCommand.Name)))
            {
                // IsRefreshing is set before the await, so a second tap during retrieval fails the
                // guard.
                IsRefreshing = true;
                UserDialogs.ShowLoading("Refreshing order history...");

                var orderResult = await OrdersManager.RetrieveOrderHistory(CurrentCustomer.Instance.CustomerId);

                IsRefreshing = false;
                UserDialogs.HideLoading();
                // The lock is released only after retrieval returns and the loading dialog is
                // hidden.
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(RightNavBarIconCommand.Name));
                // Passes the result's error code on, with NavigateForward given for any navigation
                // the handler performs.
                TryHandleAuthorizationFailure(orderResult.ErrorCode, NavigateForward);
            }
        }
        /// <summary>
        /// Holds the last loaded list, which each _LoadData replaces.
        /// </summary>
        List<OrderHistory> mOrderHistories;
    }
}
