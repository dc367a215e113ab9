/*
 * Drives the screen for adding or editing one line of the current order, with its optional
 * assembly component lines, through an IOrderLineViewModel wrapper produced by
 * OrderLineViewModelFactory. Relay commands pass through ActionLockCoordinator first, then
 * navigate to location, comment, pickup-reason or scanning pages, price the line, or save it into
 * CurrentOrder. Data coming back from those pages arrives through Refresh and is dispatched by
 * runtime type. On first appearance the line and its comments are serialized to JSON, and
 * ConfirmOnBack compares against that snapshot. RegisterMessages and UnregisterMessages attach and
 * detach the handlers on the wrapped view model and the messenger.
 */
namespace IxreVio.Tims.ViewModels
{
    #region =============================> Namespace Imports <=============================
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using GalaSoft.MvvmLight.Command;
    using MobileCore.IocService;
    using MobileCore.Interfaces.Connectivity;
    using MobileCore.Models;
    using MobileCore.Models.Enums;
    using Models;
    using MobileCore.ViewModels.Contracts;
    using Managers.Contracts;
    using DataAccess.Contracts;
    using Newtonsoft.Json;
    using Settings.Contracts;
    using MobileCore.Core;
    using MobileCore.Models.Extensions;
    using MobileCore.ViewModels;
    #endregion

    /// <summary>
    /// Page view model for one order line; reads and mutates the shared CurrentOrder.Instance
    /// rather than holding its own copy of the order.
    /// </summary>
    public class OrderLinePageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        #region Fields

        private TimsRelayCommand mChangeLocationCommand;
        private TimsRelayCommand mCommentCommand;
        private TimsRelayCommand mGetPriceCommand;
        private IOrderLineViewModel mOrderLineViewModel;
        private TimsRelayCommand mPickupReasonsCommand;
        private TimsRelayCommand mSaveCommand;
        private TimsRelayCommand mScanCommand;
        /// <summary>
        /// Set the first time the backorder action sheet is shown and never cleared here, so later
        /// non-forced ship quantity changes do not prompt again for this instance.
        /// </summary>
        private bool mHasPrompted;
        /// <summary>
        /// True when the line's id is not yet among the current order's lines; such a line always
        /// asks for confirmation on back and never gets the delete icon.
        /// </summary>
        private readonly bool mInAddMode;
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
        private readonly LazyDependency<IConnectivity> mConnectivity = new LazyDependency<IConnectivity>();
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();
        /// <summary>
        /// Stays null when built through the single-argument constructor unless Refresh later
        /// supplies a non-empty list; callers guard it with HasData.
        /// </summary>
        private List<OrderLine> mComponentLines;
        private readonly Models.Location mDefaultLocation;
        private readonly Order mOrder;
        /// <summary>
        /// Filled lazily by _GetPickupReasons on first use and reused afterwards.
        /// </summary>
        private PickupReason[] mPickupReasons;
        private readonly string mOrderType;
        /// <summary>
        /// JSON snapshot taken on first page appearance; ConfirmOnBack compares the current line
        /// against it to detect edits.
        /// </summary>
        private string mOriginalOrderLine;
        private string mOriginalOrderLineComments;

        #endregion

        #region =============================> CTors <=============================

        /// <summary>
        /// Builds the wrapper first because the add-mode check below reads it through the
        /// OrderLineViewModel property, which would be null if the order of these steps changed.
        /// </summary>
        public OrderLinePageViewModel(OrderLine orderLine)
        {
            mOrderLineViewModel = OrderLineViewModelFactory.CreateOrderLineViewModel(orderLine);

            mOrderLineViewModel.AddAdditionalOrderInformation(CurrentOrder.Instance);

            // A line counts as existing only if an order line with the same OrderLineId is already
            // in the current order; a freshly created line with an unseen id puts the page in add
            // mode.
            mInAddMode = !CurrentOrder.Instance.OrderLines
                .Any(line => line.OrderLineId == OrderLineViewModel.OrderLine.OrderLineId);

            // Uses the session default location when one is set, otherwise falls back to the
            // current customer's default location from the accounts manager.
            mDefaultLocation = ViewModelHelper.LocalSettings.SessionDefaultLocation ??
                               AccountsManager.RetrieveCustomersDefaultLocation(CurrentCustomer.Instance);

            if (mInAddMode == false)
            {
                // The trash icon appears only for existing lines whose tracking entries all report
                // CanBeDeleted; an empty tracking list also passes All, so it shows the icon.
                if (mOrderLineViewModel.TrackingInformationViewModels.All(vm => vm.CanBeDeleted))
                {
                    RightNavBarImageSource = "TrashCanWhite.svg";

                    ShowRightNavBarIcon = true;
                }
            }

            ShowBackIcon = false;

            mOrder = CurrentOrder.Instance;

            // The order's specific type text feeds the page title here and the error dialog titles
            // in SaveCommand.
            mOrderType = mOrder.ToSpecificType();

            PageTitle = $"{mOrderType} Line";
        }

        /// <summary>
        /// Used when the line is an assembly; the component lines are stored so that pricing,
        /// location changes and saving carry them along with the main line.
        /// </summary>
        public OrderLinePageViewModel(OrderLine orderLine, List<OrderLine> componentLines)
            : this(orderLine)
        {
            mComponentLines = componentLines;
        }

        #endregion

        #region =============================> Properties <=============================

        public bool CanViewCost => StaticConfiguration.Order.CanViewCost;

        /// <summary>
        /// Lazily created command that opens the inventory location list with the line and its
        /// components; tapping the line also routes here through OrderLineTapped.
        /// </summary>
        public TimsRelayCommand ChangeLocationCommand => mChangeLocationCommand ??
                                                         (mChangeLocationCommand = new TimsRelayCommand(() =>
                                                         {
                                                             // Every command starts with this lock check, so a
                                                             // second tap while an action is in progress is
                                                             // ignored until the lock is released.
                                                             if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mChangeLocationCommand.Name))) return;

                                                             NavigateForward(DestinationMappings.InventoryLocationListPage,
                                                                 new InventoryLocationListPageData
                                                                 {
                                                                     OrderLine = mOrderLineViewModel.OrderLine,
                                                                     ComponentLines = mComponentLines,
                                                                     IsFromOrderLinePage = true
                                                                 });
                                                         }));

        /// <summary>
        /// Passes the line number and the current comment list to the comment list page; the edited
        /// list returns through Refresh as a List of OrderComment.
        /// </summary>
        public TimsRelayCommand CommentCommand => mCommentCommand ??
                                                  (mCommentCommand = new TimsRelayCommand(() =>
                                                  {
                                                      if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mCommentCommand.Name))) return;

                                                      NavigateForward(DestinationMappings.OrderCommentListPage,
                                                          new Tuple<string, List<OrderComment>>(OrderLineViewModel.LineNumber, Comments));
                                                  }));

        public int CommentCount => Comments?.Count ?? 0;

        /// <summary>
        /// Never returns null: when the wrapped line has no comments a new empty list is handed
        /// out, so CommentCount is 0 in that case.
        /// </summary>
        public List<OrderComment> Comments => OrderLineViewModel.Comments ?? new List<OrderComment>();

        /// <summary>
        /// Named "GetPriceCommand" so its action lock key matches the name used by BuildActionUri.
        /// Online it asks the inventory manager to price the line; offline it tries to fall back to
        /// price data stored on the item's matching location.
        /// </summary>
        public TimsRelayCommand GetPriceCommand => mGetPriceCommand ??
                                                   (mGetPriceCommand = new TimsRelayCommand(async () =>
                                                   {
                                                       if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mGetPriceCommand.Name))) return;

                                                       // Online path: the lock is released here once
                                                       // pricing completes rather than by a dialog.
                                                       if (Connectivity.IsConnected)
                                                       {
                                                           var currentQuantity = mOrderLineViewModel.OrderLine.QuantityOrdered;
                                                           var currentUom = mOrderLineViewModel.OrderLine.UnitOfMeasure;

                                                           await InventoryManager.PriceOrderLine(mOrderLineViewModel.OrderLine, mComponentLines,
                                                               mOrderLineViewModel.Location,
                                                               CurrentCustomer.Instance.CustomerId);

                                                           // Pricing may rewrite quantity or unit of measure;
                                                           // if either differs from the values captured before
                                                           // the call, the command runs again. For example
                                                           // ordering 5 EA that comes back as 1 CS triggers one
                                                           // more pricing pass.
                                                           var invalidPriceMessage = currentQuantity != mOrderLineViewModel.OrderLine.QuantityOrdered ||
                                                                                     !string.Equals(currentUom, mOrderLineViewModel.OrderLine.UnitOfMeasure);

                                                           // Unlocking before the re-run is required; otherwise
                                                           // the recursive Execute would fail the lock check
                                                           // and return immediately.
                                                           ActionLockCoordinator.UnlockAction(BuildActionUri(mGetPriceCommand.Name));

                                                           if (invalidPriceMessage)
                                                           {
                                                               GetPriceCommand.Execute(null);
                                                           }

                                                           return;
                                                       }

                                                       // Offline path: looks for the item's location entry
                                                       // whose Location matches the line's location.
                                                       InventoryLocation orderLocation = null;
                                                       CustomerPrice customerPrice = null;

                                                       // Item or its Locations may be null; the
                                                       // null-conditional chain compares to true so a null
                                                       // result skips the lookup.
                                                       if (mOrderLineViewModel.OrderLine.Item?.Locations?.HasData() == true)
                                                       {
                                                           orderLocation =
                                                               mOrderLineViewModel.OrderLine.Item.Locations.Find(
                                                                   loc => loc.Location.Matches(mOrderLineViewModel.OrderLine.Location));

                                                           if (orderLocation != null)
                                                           {
                                                               customerPrice = new CustomerPrice();

                                                               // Total amount is recalculated after the price call,
                                                               // and the property change is raised on the main
                                                               // thread so bindings refresh from any thread.
                                                               orderLocation.SavePrice(customerPrice);

                                                               mOrderLineViewModel.UpdateTotalAmount();

                                                               ThreadCoordinator.BeginInvokeOnMainThread(()
                                                                   => RaisePropertyChanged(() => OrderLineViewModel));
                                                           }
                                                       }

                                                       // The offline path always ends with this dialog
                                                       // whether or not a stored location price was found;
                                                       // its lock is released only when the user accepts.
                                                       DialogManager.Show(new DialogMessage
                                                       {
                                                           Title = "Pricing Error",
                                                           Message =
                                                               "Unable to connect to the network. Please connect to a wireless network and try again.",
                                                           ButtonAcceptText = "OK",
                                                           AcceptAction =
                                                               () =>
                                                                   ActionLockCoordinator.UnlockAction(
                                                                       BuildActionUri(mGetPriceCommand.Name))
                                                       });
                                                   },
                                                                                               "GetPriceCommand"));

        public bool IsNewOrderLine => mOrderLineViewModel.OrderLine.OrderLineState == ObjectStateType.New;

        public IOrderLineViewModel OrderLineViewModel
        {
            get => mOrderLineViewModel;
            set => Set(() => OrderLineViewModel, ref mOrderLineViewModel, value);
        }

        /// <summary>
        /// Pickup reason row is shown unless the line's PickupReasonType is NotApplicable.
        /// </summary>
        public bool PickupReasonIsVisible => mOrderLineViewModel.OrderLine.PickupReasonType != PickupReasonConfig.NotApplicable;

        /// <summary>
        /// Opens the pickup reason list with the current choice preselected; the selected reason
        /// comes back through Refresh as a PickupReasonViewModel.
        /// </summary>
        public TimsRelayCommand PickupReasonsCommand => mPickupReasonsCommand ??
                                                        (mPickupReasonsCommand = new TimsRelayCommand(() =>
                                                        {
                                                            if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mPickupReasonsCommand.Name)))
                                                                return;

                                                            // Whether a reason is optional decides both the
                                                            // default placeholder view model and the flag sent
                                                            // to the list page.
                                                            var isReasonOptional = mOrderLineViewModel.PickupReasonCodeRequirement ==
                                                                                   PickupReasonCodeRequirement.Optional;

                                                            // If the line already has a code that matches a
                                                            // known reason, that reason is wrapped; otherwise
                                                            // the optional or required default is used,
                                                            // including when the code is empty or unknown.
                                                            var pickupReasonViewModel = !string.IsNullOrEmpty(mOrderLineViewModel.PickupReasonCode) &&
                                                                                        _GetPickupReasons()
                                                                                            .Any(
                                                                                                reason =>
                                                                                                    mOrderLineViewModel
                                                                                                        .PickupReasonCode
                                                                                                        .Matches(reason.Code))
                                                                ? new PickupReasonViewModel(_GetPickupReasons()
                                                                    .First(reason =>
                                                                        mOrderLineViewModel.PickupReasonCode.Matches(reason.Code)),
                                                                        isReasonOptional)
                                                                : isReasonOptional ? PickupReasonViewModel.DefaultOptional : PickupReasonViewModel.DefaultRequired;

                                                            NavigateForward(DestinationMappings.PickupReasonListPage,
                                                                new PickupReasonListPageModel
                                                                {
                                                                    PickupReasonViewModel = pickupReasonViewModel,
                                                                    IsReasonOptional = isReasonOptional
                                                                });
                                                        }));

        /// <summary>
        /// The can-execute delegate enables saving only when the price is valid or the price came
        /// from a scan; OnPageAppearing and IsPriceValid changes re-evaluate it.
        /// </summary>
        public TimsRelayCommand SaveCommand => mSaveCommand ??
                                               (mSaveCommand = new TimsRelayCommand(() =>
                                               {
                                                   if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name))) return;

                                                   // For a warehouse transfer, the line's location must
                                                   // differ from the customer's location, which serves
                                                   // as the transfer destination in the message.
                                                   if (mOrder.IsWarehouseTransfer && mOrderLineViewModel.Location.Matches(mOrder.Customer.Location))
                                                   {
                                                       // The lock is released with a delay before showing
                                                       // the error, unlike the valid path where the dialog
                                                       // leads into _Save.
                                                       ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSaveCommand.Name));

                                                       DialogManager.Show(new DialogMessage
                                                       {
                                                           Title = $"{mOrderType} Line Error",
                                                           Message =
                                                               $"The destination location {mOrder.Customer.Location.NullTrim()} cannot be the same as the transfer item location",
                                                           ButtonAcceptText = "OK"
                                                       });

                                                       return;
                                                   }

                                                   // Validation runs on the wrapped view model; a valid
                                                   // result still goes through a confirmation dialog
                                                   // whose accept action performs the save.
                                                   var validationResult = mOrderLineViewModel.Validate();

                                                   if (validationResult.IsValid)
                                                   {
                                                       DialogManager.Show(new DialogMessage
                                                       {
                                                           Title = "Component Quantities",
                                                           Message =
                                                               "Adjusting the main assembly item quantity also adjusts the component quantities.",
                                                           ButtonAcceptText = "OK",
                                                           AcceptAction = () => _Save()
                                                       });

                                                       return;
                                                   }

                                                   // Invalid path: messages are joined one per line,
                                                   // and a null message list falls back to "Unknown
                                                   // error".
                                                   ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSaveCommand.Name));

                                                   DialogManager.Show(new DialogMessage
                                                   {
                                                       Title = $"{mOrderType} Line Error",
                                                       Message = validationResult.Message != null ? string.Join("\n", validationResult.Message) : "Unknown error",
                                                       ButtonAcceptText = "OK"
                                                   });
                                               }, () => OrderLineViewModel.IsPriceValid || OrderLineViewModel.PriceSourceType == OrderLinePriceSourceType.Scan));

        /// <summary>
        /// Cylinder-tracked lines are saved and sent to staging; other lines go to scanning for
        /// whichever direction still lacks tracking data.
        /// </summary>
        public TimsRelayCommand ScanCommand => mScanCommand ??
                                               (mScanCommand = new TimsRelayCommand(() =>
                                               {
                                                   if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mScanCommand.Name))) return;

                                                   // The wrapper is saved before navigating so the
                                                   // staging page receives the current edits.
                                                   if (OrderLineViewModel.OrderLine.IsCylinderAcmTracked)
                                                   {
                                                       OrderLineViewModel.Save();

                                                       NavigateForward(DestinationMappings.CylinderStagingPage, OrderLineViewModel);

                                                       return;
                                                   }

                                                   // When both ship and return tracking are missing,
                                                   // the user picks a direction; cancelling releases
                                                   // the lock, and a selection other than "Ship" is
                                                   // treated as Return.
                                                   if (OrderLineViewModel.IsMissingTrackingInformation(ShipOrReturn.Ship) &&
                                                       OrderLineViewModel.IsMissingTrackingInformation(ShipOrReturn.Return))
                                                   {
                                                       DialogManager.Show(new DialogActionSheet
                                                       {
                                                           Prompts = new List<string> { "Ship", "Return" },
                                                           Title = "Choose Ship/Return",
                                                           CancelledAction = () => ActionLockCoordinator.UnlockAction(BuildActionUri(mScanCommand.Name)),
                                                           SelectedActionString = selection => NavigateForward(DestinationMappings.OrderLineScanningPage,
                                                               new Tuple<IOrderLineViewModel, ShipOrReturn>(OrderLineViewModel,
                                                                   selection.Matches("Ship") ? ShipOrReturn.Ship : ShipOrReturn.Return))
                                                       });

                                                       return;
                                                   }

                                                   // Only one direction can be missing here: Ship if
                                                   // ship tracking is missing, otherwise Return, which
                                                   // also covers the case where neither is missing.
                                                   var navData = new Tuple<IOrderLineViewModel, ShipOrReturn>(OrderLineViewModel,
                                                       OrderLineViewModel.IsMissingTrackingInformation(ShipOrReturn.Ship) ? ShipOrReturn.Ship : ShipOrReturn.Return);

                                                   NavigateForward(DestinationMappings.OrderLineScanningPage, navData);
                                               },
                                                                                               "DefaultTimsRelayCommandName"));

        /// <summary>
        /// Location price is hidden for warehouse transfer lines.
        /// </summary>
        public bool ShowLocationPrice => !mOrderLineViewModel.OrderLine.IsWarehouseTransfer;

        #endregion

        #region =============================> Public Methods <=============================

        /// <summary>
        /// Deletes the line after a yes/no confirmation. New lines are removed from the order
        /// outright together with their components; previously saved lines and components are kept
        /// but marked Deleted with comments cleared. The method finishes immediately, before the
        /// user answers.
        /// </summary>
        public override Task ExecuteRightNavBarIcon()
        {
            DialogManager.Show(new DialogQuestion
            {
                Title = "Delete Line",
                Message = "Are you sure you want to delete this line?",
                IsYesNoAlert = true,
                AcceptAction = () =>
                {
                    // The line is looked up again by id at accept time, so nothing is changed if
                    // it is no longer in the order.
                    var orderLine =
                        CurrentOrder.Instance.OrderLines.FirstOrDefault(
                            line => line.OrderLineId == OrderLineViewModel.OrderLine.OrderLineId);

                    if (orderLine != null)
                    {
                        var componentLines = CurrentOrder.Instance.GetComponentLines(orderLine);
                        
                        // Only new lines can be removed from the collection; saved lines stay so
                        // their Deleted state can be carried forward.
                        if (orderLine.OrderLineState == ObjectStateType.New)
                        {
                            if (componentLines.HasData())
                            {
                                CurrentOrder.Instance.OrderLines.RemoveRange(componentLines);
                            }

                            CurrentOrder.Instance.OrderLines.Remove(orderLine);
                    }
                    else
                    {
                            foreach (var line in componentLines)
                            {
                                line.OrderLineState = ObjectStateType.Deleted;

                                line.OrderComments = new List<OrderComment>();
                            }

                            orderLine.OrderLineState = ObjectStateType.Deleted;
                            
                            orderLine.OrderComments = new List<OrderComment>();
                        }
                    }

                    // Navigates back with ForceRefreshData even if no matching line was found.
                    Back(new ForceRefreshData());
                }
            });

            return Task.FromResult(true);
        }

        /// <summary>
        /// Recomputes the total each time the page appears, and snapshots the line and comments
        /// only on the first appearance so returning from child pages does not reset the baseline.
        /// </summary>
        public override void OnPageAppearing()
        {
            base.OnPageAppearing();

            mOrderLineViewModel.UpdateTotalAmount();

            if (IsInitialPageAppearance)
            {
                // DefaultValueHandling.Ignore drops default-valued properties, and ConfirmOnBack
                // must use the same settings or every comparison would report a change.
                mOriginalOrderLine = JsonConvert.SerializeObject(mOrderLineViewModel.OrderLine, Formatting.None, new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore
                });

                mOriginalOrderLineComments = JsonConvert.SerializeObject(mOrderLineViewModel.Comments, Formatting.None, new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore
                });
            }

            // Re-evaluates whether Save is enabled, since child pages may have changed the price
            // state.
            SaveCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Dispatches data returned from child pages by runtime type; the first matching branch
        /// wins and anything else that is not a PickupReasonViewModel is ignored.
        /// </summary>
        public override void Refresh(object data)
        {
            base.Refresh(data);

            if (data is List<OrderComment> orderComments)
            {
                _LoadData(orderComments);

                return;
            }

            if (data is OrderLine orderLine)
            {
                _LoadData(orderLine);

                return;
            }

            // A tuple carrying an empty or null component list leaves the existing component lines
            // in place and only reloads the main line.
            if (data is Tuple<OrderLine, List<OrderLine>> tuple)
            {
                if (tuple.Item2.HasData())
                {
                    mComponentLines = tuple.Item2;
                }

                _LoadData(tuple.Item1);

                return;
            }

            // Stores the chosen pickup reason code trimmed.
            if (!(data is PickupReasonViewModel pickupReasonViewModel)) return;

            mOrderLineViewModel.PickupReasonCode = pickupReasonViewModel.Code.NullTrim();
        }

        /// <summary>
        /// Wires the wrapped view model's callbacks and events plus the messenger subscriptions;
        /// UnregisterMessages undoes the event and messenger parts, so both must be kept in step.
        /// </summary>
        public override void RegisterMessages()
        {
            base.RegisterMessages();

            mOrderLineViewModel.ChangePriceSourceAction = _GetPriceSourceAction();

            // Tapping the line behaves like the change-location command, including its lock check.
            mOrderLineViewModel.OrderLineTapped = _ => ChangeLocationCommand.Execute(null);

            mOrderLineViewModel.OnQuantityChanged += _OrderLineViewModelOnOnQuantityChanged;

            mOrderLineViewModel.PropertyChanged += _OrderLineViewModelPropertyChanged;

            // An InvalidPriceMessage from anywhere triggers a fresh pricing attempt.
            Messenger.Register<InvalidPriceMessage>(this, none => GetPriceCommand.Execute(null));

            // Authorization failures are handed to HandleAuthorizationFailure; any other response
            // shows a dialog with the success or failure text followed by the response message.
            Messenger.Register<PriceRefreshedMessage>(this, priceResponse =>
            {
                if (priceResponse.IsAuthorizationFailure)
                {
                    HandleAuthorizationFailure(NavigateForward);

                    return;
                }

                var message = priceResponse.IsSuccess
                    ? $"Pricing was successful {priceResponse.Message}"
                    : $"Pricing was not successful {priceResponse.Message}";

                DialogManager.Show(new DialogMessage
                {
                    Title = "Pricing Error",
                    Message = message.NullTrim(),
                    ButtonAcceptText = "OK"
                });
            });
        }

        /// <summary>
        /// Detaches the same handlers RegisterMessages attached before calling the base
        /// implementation.
        /// </summary>
        public override void UnregisterMessages()
        {
            mOrderLineViewModel.OnQuantityChanged -= _OrderLineViewModelOnOnQuantityChanged;

            mOrderLineViewModel.PropertyChanged -= _OrderLineViewModelPropertyChanged;

            Messenger.Unregister<InvalidPriceMessage>(this);

            Messenger.Unregister<PriceRefreshedMessage>(this);

            base.UnregisterMessages();
        }

        #endregion

        #region =============================> Private Methods <=============================

        /// <summary>
        /// The data access query runs once; the cached array is returned on later calls, including
        /// the two calls made while building the pickup reason view model.
        /// </summary>
        private PickupReason[] _GetPickupReasons()
        {
            return mPickupReasons ?? (mPickupReasons = ApplicationDataAccess.SelectPickupReasons().ToArray());
        }

        /// <summary>
        /// Builds the callback that lets the user choose a price source from the wrapped view
        /// model's PricingOptions via an action sheet.
        /// </summary>
        private Action _GetPriceSourceAction()
        {
            return () =>
            {
                // Uses the back command's lock key, and releases it with a delay before showing
                // the sheet.
                if (!ActionLockCoordinator.CanActionExecute(BackCommandActionUri)) return;

                // Maps each prompt position to its price source so the selected index resolves to
                // a type; with options A, B, C the map is 0→A, 1→B, 2→C, and choosing the second
                // prompt sets B.
                var promptDictionary = new Dictionary<int, OrderLinePriceSourceType>();
                var promptIndex = 0;

                foreach (var priceSourceType in OrderLineViewModel.PricingOptions)
                {
                    promptDictionary.Add(promptIndex, priceSourceType);
                    promptIndex++;
                }

                ActionLockCoordinator.UnlockActionWithDelay(BackCommandActionUri);

                DialogManager.Show(new DialogActionSheet
                {
                    Title = "Price Source",
                    Prompts = OrderLineViewModel.PricingOptions.Select(priceOption =>
                        priceOption.ToDescription()).ToList(),
                    SelectedAction = selectedAction =>
                    {
                        // Indexes not in the map, such as a cancel result outside the prompt
                        // range, leave the price source unchanged.
                        if(promptDictionary.TryGetValue(selectedAction, out var priceSource))
                        {
                            OrderLineViewModel.PriceSourceType = priceSource;
                        }
                    }
                });
            };
        }

        /// <summary>
        /// Copies the returned comments onto the line and notifies the comment list and count
        /// bindings.
        /// </summary>
        private void _LoadData(List<OrderComment> comments)
        {
            OrderLineViewModel.OrderLine.OrderComments = comments.ToList();
            RaisePropertyChanged(() => Comments);
            RaisePropertyChanged(() => CommentCount);
        }

        /// <summary>
        /// Replaces the wrapped view model through the property setter so bindings are notified,
        /// then repeats the constructor's enrichment and validation on the new instance.
        /// </summary>
        private void _LoadData(OrderLine orderLine)
        {
            OrderLineViewModel = OrderLineViewModelFactory.CreateOrderLineViewModel(orderLine);

            // Component lines follow the main line's location so an assembly and its parts stay at
            // the same location.
            if (mComponentLines.HasData())
            {
                mComponentLines.ForEach(item =>
                {
                    item.Location = orderLine.Location;
                });
            }

            mOrderLineViewModel.AddAdditionalOrderInformation(CurrentOrder.Instance);

            // The validation result is discarded here; the call is made for its effect on the new
            // view model.
            OrderLineViewModel.Validate();

            RaisePropertyChanged(() => PickupReasonIsVisible);
        }

        /// <summary>
        /// Offers backorder handling when a quantity change occurs.
        /// </summary>
        private void _OrderLineViewModelOnOnQuantityChanged(object sender, QuantityChangedEventArgs eventArgs)
        {
            // && binds tighter than ||, so a forced event always prompts; otherwise the line must
            // be quantity controlled, allow backorders, not have prompted yet, be a ship change,
            // and configuration must allow quantity override.
            if (mOrderLineViewModel.IsQuantityControlled &&
                mOrderLineViewModel.CanHaveBackorderQuantity &&
                !mHasPrompted &&
                eventArgs.ShipOrReturn == ShipOrReturn.Ship &&
                StaticConfiguration.Order.CanOverrideQuantity ||
                eventArgs.IsForced)
            {
                mHasPrompted = true;

                DialogManager.Show(new DialogActionSheet
                {
                    Title = "Backorder",
                    Prompts = new List<string> { "Backorder balance", "Backorder all", "Override" },
                    SelectedAction = selectedAction =>
                    {
                        // The chosen prompt index is cast straight to BackorderType, so the prompt
                        // order must match that enum's numeric values.
                        mOrderLineViewModel.BackorderType = (BackorderType)selectedAction;

                        mOrderLineViewModel.UpdateTotalAmount();
                    }
                });
            }
        }

        /// <summary>
        /// Only IsPriceValid changes matter here, since that property drives SaveCommand's
        /// can-execute.
        /// </summary>
        private void _OrderLineViewModelPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == nameof(IOrderLineViewModel.IsPriceValid))
            {
                SaveCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Writes the edited line, and any component lines, into the current order and adjusts
        /// assembly ship quantities before returning with a forced refresh.
        /// </summary>
        private void _Save()
        {
            // With components present, the main line is saved first, then each component through
            // its own freshly created view model.
            if (mComponentLines.HasData())
            {
                OrderLineViewModel.Save();

                CurrentOrder.SaveLineToOrder(OrderLineViewModel.OrderLine);

                foreach (var componentLine in mComponentLines)
                {
                    var componentLineViewModel = OrderLineViewModelFactory.CreateOrderLineViewModel(componentLine);

                    componentLineViewModel.Save();

                    CurrentOrder.SaveLineToOrder(componentLineViewModel.OrderLine);
                }
            }
            else
            {
                OrderLineViewModel.Save();

                CurrentOrder.SaveLineToOrder(OrderLineViewModel.OrderLine);

                // A line without components of its own gets the assembly ship quantity adjusted
                // for the line named in its ComponentTieLine.
                CurrentOrder.Instance.AdjustAssemblyShipQuantity(OrderLineViewModel.OrderLine.ComponentTieLine);
            }

            // The adjustment is also run for this line's own number on both paths.
            CurrentOrder.Instance.AdjustAssemblyShipQuantity(OrderLineViewModel.OrderLine.LineNumber);

            // ForceRefreshData tells the previous page to reload after the save.
            Back(new ForceRefreshData());
        }

        #endregion

        /// <summary>
        /// Each lazy dependency is resolved on first access through its Value.
        /// </summary>
        protected IAccountsManager AccountsManager => mAccountsManager.Value;

        protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;

        /// <summary>
        /// Confirmation is needed in add mode, or when the current line or comments serialize
        /// differently from the first-appearance snapshot; the comparison ignores case, and a
        /// missing snapshot always counts as changed.
        /// </summary>
        protected override bool ConfirmOnBack =>
            mInAddMode ||
            !string.Equals(mOriginalOrderLine, JsonConvert.SerializeObject(
                OrderLineViewModel.OrderLine, Formatting.None, new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore }), StringComparison.CurrentCultureIgnoreCase) ||
            !string.Equals(mOriginalOrderLineComments, JsonConvert.SerializeObject(
                mOrderLineViewModel.Comments, Formatting.None, new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore }), StringComparison.CurrentCultureIgnoreCase);

        protected IConnectivity Connectivity => mConnectivity.Value;

        protected IInventoryManager InventoryManager => mInventoryManager.Value;

        protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;
    }
}
