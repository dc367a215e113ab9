/*
 * Shows the details of one order or quote and offers refresh, edit, delivery and quote-to-order
 * conversion. Initialize loads the order through _LoadData, which builds the OrderViewModel, sets
 * the page title and computes the CanEdit, CanDeliver and CanConvert flags. Before an edit or a
 * delivery, _RefreshOrder fetches a fresh copy from OrdersManager so the status checks use current
 * server state. Each command first claims an action lock keyed by its command name and releases it
 * again unless the flow goes on to the order page. A delivery marks the order InProcess on the
 * server, saves it locally, and then passes it to _EditOrder, which prepares CurrentOrder and
 * navigates. mForceRefresh records that the order changed, so Back passes ForceRefreshData to the
 * previous page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public class OpenOrderDetailsPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        /// <summary>
        /// The three dependencies are resolved on first use through the protected properties below.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<IOrderDataAccess> mOrderDataAccess = new LazyDependency<IOrderDataAccess>();
        private readonly LazyDependency<IOrdersManager> mOrdersManager = new LazyDependency<IOrdersManager>();
        private TimsRelayCommand mDeliverOrderCommand;
        private TimsRelayCommand mEditOrderCommand;
        private bool mIsRefreshing;
        private TimsRelayCommand mRightNavBarIconCommand;
        private bool mShowHeader;
        /// <summary>
        /// Set after any refresh, conversion or lock of the order, and read only by Back.
        /// </summary>
        private bool mForceRefresh;

        /// <summary>
        /// Set only in _LoadData, so a later _RefreshOrder does not recompute it.
        /// </summary>
        public bool CanConvertToInvoice { get; set; }

        public bool CanDeliverOrder { get; set; }

        public bool CanEditOrder { get; set; }

        protected IAccountsManager AccountsManager => mAccountsManager.Value;
        protected IOrderDataAccess OrderDataAccess => mOrderDataAccess.Value;
        protected IOrdersManager OrdersManager => mOrdersManager.Value;

        /// <summary>
        /// Built on first access. Its Name is part of the action-lock URI, which the lambda and
        /// Back both rebuild with BuildActionUri.
        /// </summary>
        public TimsRelayCommand DeliverOrderCommand => mDeliverOrderCommand
            ?? (mDeliverOrderCommand = new TimsRelayCommand(async () =>
            {
                // If the lock is refused, the command returns at once. Past this point, every exit
                // that does not navigate must release the lock.
                if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mDeliverOrderCommand.Name), true))
                {
                    return;
                }
                // A quote takes the conversion path here and never reaches the delivery logic
                // below.
                if (OrderViewModel.IsQuote)
                {
                    DialogManager.Show(new DialogQuestion
                    {
                        IsYesNoAlert = true,
                        Title = "Convert to Order",
                        Message = "Convert this quote to an order?",
                        DeclineAction = new Action(() => ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mDeliverOrderCommand.Name))),
                        AcceptAction = new Action(async () =>
                        {
                            UserDialogs.ShowLoading("Converting to order...");
                            var convertResult = await OrdersManager.ConvertQuoteToInvoice(OrderViewModel.OrderId, CurrentCustomer.Instance);
                            UserDialogs.HideLoading();

                            // The lock is released before the result is checked, so both success
                            // and failure free it.
                            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mDeliverOrderCommand.Name));
                            if (!convertResult.Success || convertResult.Value == null)
                            {
                                DialogManager.Show(new DialogMessage
                                {
                                    Title = "Convert Failure",
                                    Message = "Error converting quote: " + convertResult.Message,
                                    ButtonAcceptText = "OK"
                                });
                                return;
                            }

                            // The reload and the notifications run on the main thread. _LoadData
                            // swaps in the converted order and recomputes the flags, and the
                            // raised properties let bindings such as SecondaryButtonText switch
                            // from "TO ORDER" once IsQuote is false.
                            ThreadCoordinator.BeginInvokeOnMainThread(() =>
                            {
                                _LoadData(convertResult.Value);
                                OrderDataAccess.Save(OrderViewModel.Order);
                                RaisePropertyChanged(() => OrderViewModel);
                                RaisePropertyChanged(() => CanConvertToInvoice);
                                RaisePropertyChanged(() => HasPoInformation);
                                RaisePropertyChanged(() => SecondaryButtonText);
                            });

                            // This is set outside the main-thread block, so it may be set before
                            // that block runs.
                            mForceRefresh = true;

                        })
                    });

                    return;
                }
                // Always refreshes first. Only an order whose status is still below InProcess is
                // locked on the server.
                Action performDelivery = async () =>
                   {
                       var orderLocked = false;
                       var orderRefreshed = await _RefreshOrder();
                       if (orderRefreshed && OrderViewModel.Order.HandheldStatus < HandheldOrderStatus.InProcess)
                       {
                           // If Type is "Order", the message reads "Locking order...".
                           UserDialogs.ShowLoading($"Locking {OrderViewModel.Type.ToLower()}...");
                           var lockResult = await OrdersManager.UpdateOrderHeaderStatus(new OrderHandheldStatusUpdateRequest
                           {
                               HandheldStatus = HandheldOrderStatus.InProcess,
                               OrderIds = new[] { OrderViewModel.OrderId }
                           });
                           UserDialogs.HideLoading();

                           // Each handler returns true when it has dealt with a failure itself.
                           // Only when both return false is lockResult treated as a success.
                           if (!TryHandleAuthorizationFailure(lockResult.ErrorCode, NavigateForward) &&
                               !TryHandleFailure(lockResult, $"{OrderViewModel.Type} Locking Failure"))
                           {
                               // Any returned order flagged as locked means the server refused, so
                               // the local status is left unchanged.
                               if (lockResult.Value.Any(order => order.IsOrderLocked))
                               {
                                   DialogManager.Show(new DialogMessage
                                   {
                                       Title = $"{OrderViewModel.Type} Locking Failure",
                                       Message = $"{OrderViewModel.Type} is currently locked",
                                       ButtonAcceptText = "OK"
                                   });
                               }
                               else
                               {
                                   // The status is set locally and a new OrderViewModel is built
                                   // so that its derived values reflect InProcess before the order
                                   // is saved.
                                   OrderViewModel.Order.HandheldStatus = HandheldOrderStatus.InProcess;
                                   OrderViewModel = new OrderViewModel(OrderViewModel.Order, true);
                                   RaisePropertyChanged(() => OrderViewModel);
                                   OrderDataAccess.Save(OrderViewModel.Order);
                                   mForceRefresh = true;
                                   // This keeps the action lock held, because the flow continues
                                   // into the order page through _EditOrder.
                                   orderLocked = true;
                                   _EditOrder(true);
                               }
                           }
                       }
                       else if (orderRefreshed && OrderViewModel.Order.HandheldStatus >= HandheldOrderStatus.InProcess)
                       {
                           DialogManager.Show(new DialogMessage
                           {
                               Title = $"{OrderViewModel.Type} Locked",
                               Message = $"The {OrderViewModel.Type.ToLower()} is in a locked state and cannot be delivered",
                               ButtonAcceptText = "OK"
                           });
                       }

                       if (!orderLocked)
                       {
                           ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mDeliverOrderCommand.Name));
                       }
                   };
                // When ContinuationWarningDisplayed reports that a warning was shown, it is given
                // performDelivery and the cancel callback. Otherwise delivery runs straight away.
                if (!AccountsManager.ContinuationWarningDisplayed(
                    CurrentCustomer.Instance,
                    performDelivery,
                    () =>
                    {
                        // On cancel the lock is released immediately rather than with a delay.
                        ActionLockCoordinator.UnlockAction(BuildActionUri(mDeliverOrderCommand.Name));
                    }))
                {
                    performDelivery();
                }
            }));

        /// <summary>
        /// Follows the same lock and warning pattern as delivery, but has no quote branch and sets
        /// no server-side lock.
        /// </summary>
        public TimsRelayCommand EditOrderCommand => mEditOrderCommand
            ?? (mEditOrderCommand = new TimsRelayCommand(() =>
            {
                if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mEditOrderCommand.Name), true))
                {
                    return;
                }

                Action performEdit = async () =>
                    {
                        var orderRefreshed = await _RefreshOrder();
                        if (orderRefreshed && OrderViewModel.Order.HandheldStatus < HandheldOrderStatus.InProcess)
                        {
                            // The lock stays held here, because _EditOrder navigates to the order
                            // page.
                            _EditOrder(false);
                        }
                        else if (orderRefreshed && OrderViewModel.Order.HandheldStatus >= HandheldOrderStatus.InProcess)
                        {
                            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mEditOrderCommand.Name));
                            DialogManager.Show(new DialogMessage
                            {
                                Title = $"{OrderViewModel.Type} Locked",
                                Message = $"The {OrderViewModel.Type.ToLower()} is in a locked state and cannot be edited",
                                ButtonAcceptText = "OK"
                            });
                        }
                        else if (!orderRefreshed)
                        {
                            // The refresh failure was already reported by _RefreshOrder, so only
                            // the lock is released.
                            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mEditOrderCommand.Name));
                        }
                    };

                // This is the same continuation check as in delivery, written in inverted form.
                if (AccountsManager.ContinuationWarningDisplayed(
                    CurrentCustomer.Instance,
                    performEdit,
                    () =>
                    {
                        ActionLockCoordinator.UnlockAction(BuildActionUri(mEditOrderCommand.Name));
                    }))
                {
                    return;
                }

                performEdit();
            }));

        /// <summary>
        /// True when any of the three fields holds text other than whitespace. Like most properties
        /// below, it dereferences OrderViewModel, so it requires Initialize to have run first.
        /// </summary>
        public bool HasPoInformation => !string.IsNullOrWhiteSpace(
            OrderViewModel.PurchaseOrder) || !string.IsNullOrWhiteSpace(
            OrderViewModel.GasPurchaseOrder) || !string.IsNullOrWhiteSpace(
            OrderViewModel.ReleaseNumber);

        public bool IsRefreshing
        {
            get { return mIsRefreshing; }
            set
            {
                Set(ref mIsRefreshing, value);
                // RefreshText depends on IsRefreshing, so it is re-raised with every change.
                RaisePropertyChanged(() => RefreshText);
            }
        }

        public OrderViewModel OrderViewModel { get; set; }

        public string RefreshText => DataFormatter.FormatRefreshText(
            IsRefreshing, OrderViewModel.Order.LastRefreshDateTime);

        /// <summary>
        /// The sync icon set up in Initialize triggers a manual refresh. The result is ignored, and
        /// the lock is released afterwards in every case.
        /// </summary>
        public TimsRelayCommand RightNavBarIconCommand => mRightNavBarIconCommand
            ?? (mRightNavBarIconCommand = new TimsRelayCommand(async () =>
            {
                if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mRightNavBarIconCommand.Name), true))
                {
                    return;
                }

                await _RefreshOrder();
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mRightNavBarIconCommand.Name));
            }));

        public string SecondaryButtonText => OrderViewModel.IsQuote ? $"TO ORDER" : "DELIVER";
        
        public bool ShowHeader
        {
            get
            {
                return mShowHeader;
            }
            set
            {
                Set(() => ShowHeader, ref mShowHeader, value);
            }
        }

        /// <summary>
        /// For a quote this shows the conversion flag, otherwise the delivery flag.
        /// _SetCanDeliverEdit raises it when either flag changes.
        /// </summary>
        public bool ShowSecondaryButton => OrderViewModel.IsQuote ? CanConvertToInvoice : CanDeliverOrder;

        public void Initialize(Order order)
        {
            // Writes the backing field directly, so no change notification is raised.
            mShowHeader = true;
            _LoadData(order);
            ShowRightNavBarIcon = true;
            RightNavBarImageSource = "SynchWhite.svg";
        }

        /// <summary>
        /// Only an Order payload has any effect, and only its handheld status is copied across.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);
            var order = data as Order;
            if (order != null)
            {
                _Refresh(order);
            }
        }

        protected override void Back(object data = null)
        {
            // When the deliver lock is refused, navigation back is abandoned and the back
            // command's own lock is released so Back can be tried again.
            if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mDeliverOrderCommand.Name), true))
            {
                ActionLockCoordinator.UnlockAction(BuildActionUri(BackCommand.Name));
                return;
            }

            if (mForceRefresh)
            {
                // Any data passed in is replaced, so the previous page reloads the changed order.
                data = new ForceRefreshData();
            }

            base.Back(data);
        }

        /// <summary>
        /// Works on a copy, so the displayed order is untouched until the order page saves.
        /// </summary>
        private async Task _EditOrder(bool isDelivery)
        {
            //Prep the Order for editting
            var order = ModelCopier.Copy(OrderViewModel.Order);

            if (isDelivery)
                order.MobileOrderMode = MobileOrderMode.Delivery;

            foreach (var line in order.OrderLines)
            {
                // ACM tracking applies only when ACM is configured, the customer tracks cylinders
                // by advanced cylinder tracking, and the line requires a tag ID. This is recomputed for every
                // line in both modes.
                line.IsCylinderAcmTracked = StaticConfiguration.Application.IsAcmConfigured && CurrentCustomer.Instance.CylinderTrackingMethod == CylinderTrackingMethod.AdvancedCylinderTracking &&
                                            line.IsTagIdRequired;

                // Delivery mode skips the retagging of serial numbers below.
                if (isDelivery)
                    continue;

                if (line.GasSerialNumbers.HasData())
                {
                    // In edit mode, every existing gas serial number is marked as tagged
                    // concurrently.
                    foreach (var serialNumber in line.GasSerialNumbers)
                    {
                        serialNumber.TaggedType = TaggedType.Concurrently;
                    }
                }
            }

            order.Customer = CurrentCustomer.Instance;
            // The copy becomes the shared current order that the order page edits.
            CurrentOrder.Instance = order;

            if (isDelivery)
            {
                // The loop runs over a snapshot list because SaveLineToOrder writes lines back
                // into the current order.
                var orderLines = CurrentOrder.Instance.OrderLines.ToList();
                orderLines.ForEach(orderLine =>
                {
                    // Delivery defaults are to override quantities and backorder everything. Each
                    // line then passes through a view model from the factory before it is saved
                    // back.
                    orderLine.OverrideQuantity = true;
                    orderLine.BackorderType = BackorderType.BackorderAll;

                    var orderLineVM = OrderLineViewModelFactory.CreateOrderLineViewModel(orderLine);
                    CurrentOrder.SaveLineToOrder(orderLineVM.OrderLine);
                });
            }

            // Navigation happens before the credit card transactions are fetched, so the page
            // opens without waiting for them.
            NavigateForward(DestinationMappings.OrderPage, new OrderPageModel { IsEditMode = true });

            // Transactions are fetched only when the order references a card transaction but its
            // list is not loaded. Nothing after the await needs the UI thread.
            if (order.CreditCardTransaction != 0 && order.CreditCardTransactions == null)
            {
                await OrdersManager.RetrieveOrderCreditCardTransactions(order.OrderId).ConfigureAwait(false);
            }

        }

        private void _LoadData(Order order)
        {
            OrderViewModel = new OrderViewModel(order, true);
            // With a Type of "Quote" and a formatted number of "Q100", the title is "Quote Q100
            // Details".
            PageTitle = OrderViewModel.Type + " " + OrderViewModel.FormattedOrderNumber + " Details";
            _SetCanDeliverEdit();
            // Conversion requires the QuoteUpFront setting and a customer who is not a prospect.
            CanConvertToInvoice = StaticConfiguration.Order.QuoteUpFront && !CurrentCustomer.Instance.IsProspect;
        }

        private void _Refresh(Order order)
        {
            // The status is stored as the enum's integer text; an underlying value of 2 becomes
            // "2".
            OrderViewModel.HandheldStatus = ((int)order.HandheldStatus).ToString();
        }
        
        /// <summary>
        /// Returns true only when the retrieval succeeded and neither failure handler claimed the
        /// result.
        /// </summary>
        private async Task<bool> _RefreshOrder()
        {
            var refreshedOrder = false;
            
            IsRefreshing = true;
            UserDialogs.ShowLoading($"Refreshing {OrderViewModel.Type.ToLower()}...");
            var orderRefreshResult = await OrdersManager.RetrieveOrder(OrderViewModel.OrderId, CurrentCustomer.Instance.CustomerId);
            IsRefreshing = false;
            UserDialogs.HideLoading();

            if (!TryHandleAuthorizationFailure(orderRefreshResult.ErrorCode, NavigateForward) &&
                !TryHandleFailure(orderRefreshResult, $"{OrderViewModel.Type} Refresh Failure"))
            {
                // A fresh view model replaces the old one, and the flags are recomputed from the
                // server copy.
                OrderViewModel = new OrderViewModel(orderRefreshResult.Value, true);
                RaisePropertyChanged(() => OrderViewModel);
                RaisePropertyChanged(() => RefreshText);
                _SetCanDeliverEdit();
                mForceRefresh = true;
                refreshedOrder = true;
            }

            return refreshedOrder;
        }

        private void _SetCanDeliverEdit()
        {
            // A sale is blocked only when the customer is suspended and the accounts manager
            // reports that this suspension stops handling.
            var disallowSaleDueToSuspendedCustomer = CurrentCustomer.Instance.IsCustomerSuspended &&
                                                     AccountsManager.IsCustomerSuspendedHandlingStop(
                                                         CurrentCustomer.Instance);

            // Because && binds tighter than ||, the last clause reads Gas and not serial-tracked.
            // For example, an order with a serial-tracked gas line cannot be edited, whereas the
            // same line without serial tracking is allowed.
            CanEditOrder = ViewModelHelper.IsOrdersConfigurationActivated &&
                           (!OrderViewModel.IsQuote ||
                            (OrderViewModel.IsQuote && StaticConfiguration.Order.IsQuoteSystemActivated)) &&
                            OrderViewModel.OrderLines != null &&
                            OrderViewModel.OrderLines.All(line =>
                                                          line.ItemType == ItemType.FuelItem ||
                                                          line.ItemType == ItemType.Hardgood ||
                                                          line.ItemType == ItemType.Fee ||
                                                          line.ItemType == ItemType.FuelChargeOut ||
                                                          line.ItemType == ItemType.Gas && !line.IsSerialTracked);

            // Only a non-quote can be delivered, and only if it can also be edited.
            CanDeliverOrder = CanEditOrder && !OrderViewModel.IsQuote;
            // Any status beyond Pending, or a blocked suspension, disables both actions whatever
            // the checks above found.
            if (OrderViewModel.Order.HandheldStatus > HandheldOrderStatus.Pending || disallowSaleDueToSuspendedCustomer)
            {
                CanDeliverOrder = false;
                CanEditOrder = false;
            }
            RaisePropertyChanged(() => CanDeliverOrder);
            RaisePropertyChanged(() => CanEditOrder);
            RaisePropertyChanged(() => ShowSecondaryButton);
        }
    }
}
