/*
 * Manages one cylinder order line whose gas is tracked by lot number: it holds a row per lot
 * entry, checks each entry locally and against the inventory search, and writes the verified rows
 * back to the order line as lots. Rows come either from lots already saved on the line or from
 * entries added later. Each row is wired so that its delete and verify actions call back into this
 * view model. The local check limits a row's quantity to what is left of the ship, return or
 * ordered quantity, and the remote check reads the lot's available stock. Validate recomputes the
 * line's state after each change, and Save rebuilds the line's lots from the rows that are still
 * valid.
 */
using Acr.UserDialogs;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Order;
using IxreVio.MobileCore.Core;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Lot-tracked variant of the cylinder line view model; quantities are matched per direction
    /// (ship or return) against the line's cylinder counts or its calculated ordered quantity.
    /// </summary>
    public class OrderLineViewModelCylinderLotTracked : OrderLineViewModelCylinder
    {
        /// <summary>
        /// Set only while _VerifyTrackingInformation awaits its search, so the loading dialog
        /// appears for user-driven verification and not for other callers of
        /// ExecuteTrackingInfoSearch.
        /// </summary>
        private bool mIsInteractiveSearch;
        /// <summary>
        /// Read once from configuration in the constructor; when true, local verification skips the
        /// duplicate lot check.
        /// </summary>
        private bool mUseMfgLotTracking;

        /// <summary>
        /// Rebuilds rows from the lots already stored on the line and marks each one IsValid
        /// without searching again, then validates so the line's state reflects those lots straight
        /// away.
        /// </summary>
        public OrderLineViewModelCylinderLotTracked(OrderLine orderline)
            : base(orderline)
        {
            SetValidationLevel(false);
            // Computed from TrackingInfoValidationLevel after SetValidationLevel has been called,
            // so the line has tracking information unless collection is neither required nor
            // verified.
            HasTrackingInformation = TrackingInfoValidationLevel != TrackingInfoValidationLevel.CollectionNotRequiredOrVerified;
            mUseMfgLotTracking = StaticConfiguration.Order.UseMfgLotNumberTracking;
            if (orderline.Lots.HasData())
            {
                foreach (OrderLot lot in orderline.Lots)
                {
                    ITrackingInfoViewModel viewModel = OrderLineViewModelFactory.CreateTrackingInformationViewModel(orderline, new TrackingInformation()
                    {
                        PrimaryIdentifier = lot.LotNumber,
                        SecondaryIdentifier = lot.ManufacturerLotNumber,
                        Quantity = lot.Quantity,
                        ShipOrReturn = lot.ShipOrReturn
                    });
                    viewModel.ValidityState = TrackingInfoValidityState.IsValid;
                    _AddTrackingInfoViewModel(viewModel);
                }
            }
            // Runs after every saved lot has been added, so the missing counts include them.
            Validate();
        }

        /// <summary>
        /// These overrides fix this line as lot tracked with volume entry, and make its tracking
        /// rows depend on the line's quantity, which QuantityChanged enforces.
        /// </summary>
        public override bool AllowVolumeEntry => true;
        public override bool HasTrackingInformation { get; set; }
        public override bool IsLotTracked => true;
        public override bool TrackingInformationDependsOnQuantity => true;

        /// <summary>
        /// Routes externally created rows through _AddTrackingInfoViewModel so they get the same
        /// delete and verify callbacks and validation level as the rows built in the constructor.
        /// </summary>
        public override void AddTrackingInfoViewModel(ITrackingInfoViewModel viewModel)
        {
            _AddTrackingInfoViewModel(viewModel);
        }

        public override ITrackingInfoViewModel AddTrackingInfoViewModel(Inventory inventoryItem)
        {
            return base.AddTrackingInfoViewModel(inventoryItem);
        }

        /// <summary>
        /// Finds the row by UniqueKey with Single, which throws when no row or more than one row
        /// has that key. The matched list instance is removed, the update action is told about the
        /// instance that was passed in, and the line is validated again.
        /// </summary>
        public override void DeleteTrackingInformation(ITrackingInfoViewModel trackingInfoViewModel)
        {
            ITrackingInfoViewModel trackingInfo = TrackingInformationViewModels.Single(viewModel => viewModel.UniqueKey == trackingInfoViewModel.UniqueKey);
            TrackingInformationViewModels.Remove(trackingInfo);
            TrackingInfoUpdatedAction.Invoke(trackingInfoViewModel, TrackingInfoUpdateType.Delete);
            Validate();
        }

        /// <summary>
        /// Wraps the base search in a loading dialog during interactive verification, then keeps
        /// only gas items whose supplier and part match the order line after trimming and ignoring
        /// case.
        /// </summary>
        public override async Task<Result<List<Inventory>>> ExecuteTrackingInfoSearch(string barcode, ShipOrReturn shipOrReturn)
        {
            if (mIsInteractiveSearch)
            {
                UserDialogs.ShowLoading("Verifying lot number...");
            }
            Result<List<Inventory>> inventoryResult = await base.ExecuteTrackingInfoSearch(barcode, shipOrReturn);
            if (mIsInteractiveSearch)
            {
                UserDialogs.HideLoading();
            }

            // Failed or empty results pass through unchanged; a successful result whose items all
            // fail the filter ends up with an empty list and Success still true, which
            // _VerifyTrackingInformation treats as an invalid lot.
            if (inventoryResult.Success && inventoryResult.Value.HasData())
            {
                IEnumerable<Inventory> inventories = inventoryResult.Value.Where(item => item.Supplier.StringsNullTrimMatchIgnoreCase(OrderLine.Supplier)
                                                                                  && item.Part.StringsNullTrimMatchIgnoreCase(OrderLine.Part)
                                                                                  && item.ItemType == MobileCore.Models.Enums.ItemType.Gas);
                inventoryResult.Value = new List<Inventory>();
                if (inventories.HasData())
                {
                    inventoryResult.Value.AddRange(inventories.ToList());
                }
            }

            return inventoryResult;
        }

        /// <summary>
        /// Missing means a positive count; when the rows hold more than the line quantity the count
        /// goes negative and the line is not reported as missing.
        /// </summary>
        public override bool IsMissingTrackingInformation(ShipOrReturn shipOrReturn)
        {
            return MissingTrackingInformationCount(shipOrReturn) > 0;
        }

        /// <summary>
        /// The return direction also needs expanded lot tracking enabled and lot collection on
        /// cylinder returns not switched off.
        /// </summary>
        public override bool IsTrackingInfoOptional(ShipOrReturn shipOrReturn)
        {
            bool isVerified = TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionOptionalAndVerified || TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionOptionalAndVerified;
            if (shipOrReturn == ShipOrReturn.Return)
            {
                isVerified = isVerified && StaticConfiguration.Order.IsExpandedLotTrackingEnabled && !StaticConfiguration.Order.DoNotCollectLotsOnCylinderReturns;
            }

            return isVerified;
        }

        /// <summary>
        /// Same rule as IsTrackingInfoOptional, but for the required-and-verified level.
        /// </summary>
        public override bool IsTrackingInfoRequired(ShipOrReturn shipOrReturn)
        {
            bool isVerified = TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionRequiredAndVerified || TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionRequiredAndVerified;
            if (shipOrReturn == ShipOrReturn.Return)
            {
                isVerified = isVerified && StaticConfiguration.Order.IsExpandedLotTrackingEnabled && !StaticConfiguration.Order.DoNotCollectLotsOnCylinderReturns;
            }

            return isVerified;
        }
        /// <summary>
        /// Returns how much quantity in one direction still has no valid lot row, or 0 when lots
        /// are neither optional nor required. Only IsValid rows with a non-blank quantity count.
        /// For example, CylindersShipped 5 with valid ship rows of 2 and 1 gives 5 - 3 = 2. Returns
        /// use CylindersReturned; ships use CylindersShipped when PrintShipsReturns is set,
        /// otherwise the calculated ordered quantity.
        /// </summary>
        public override decimal MissingTrackingInformationCount(ShipOrReturn shipOrReturn)
        {
            decimal unverifiedTrackingInfoCount = 0;
            decimal currentMemoryQuantity = 0;
            if (IsTrackingInfoOptional(shipOrReturn) || IsTrackingInfoRequired(shipOrReturn))
            {
                foreach (var viewModel in TrackingInformationViewModels.Where(vm => !string.IsNullOrEmpty(vm.Quantity.NullTrim()) && vm.ShipOrReturn == shipOrReturn && vm.ValidityState == TrackingInfoValidityState.IsValid))
                {
                    currentMemoryQuantity = viewModel.Quantity.ToDecimal() + currentMemoryQuantity;
                }
                if (shipOrReturn == ShipOrReturn.Return)
                {
                    unverifiedTrackingInfoCount = OrderLine.CylindersReturned - currentMemoryQuantity;
                }
                else if (OrderLine.PrintShipsReturns)
                {
                    unverifiedTrackingInfoCount = OrderLine.CylindersShipped - currentMemoryQuantity;
                }
                else
                {
                    unverifiedTrackingInfoCount = CalculatedQuantityOrdered(true) - currentMemoryQuantity;
                }
            }

            return unverifiedTrackingInfoCount;
        }

        /// <summary>
        /// Keeps lot rows consistent with a changed line quantity for one direction. The base
        /// handler runs first so the quantities read below are current, and it runs again at the
        /// end.
        /// </summary>
        public override void QuantityChanged(ShipOrReturn shipOrReturn, string bindingName)
        {
            base.QuantityChanged(shipOrReturn, bindingName);

            if (IsTrackingInfoOptional(shipOrReturn) || IsTrackingInfoRequired(shipOrReturn))
            {
                // Totals of the currently valid rows and of the rows held back as InvalidQuantity
                // in this direction; both feed the decisions below.
                decimal totalLineQuantity = TrackingInformationViewModels.Where(info => info.ValidityState == TrackingInfoValidityState.IsValid && shipOrReturn == info.ShipOrReturn)
                    .Aggregate(0m, (current, info) => current + info.Quantity.ToDecimal());
                decimal totalRevertQuantity = TrackingInformationViewModels.Where(info => info.ValidityState == TrackingInfoValidityState.InvalidQuantity && shipOrReturn == info.ShipOrReturn)
                    .Aggregate(0m, (current, info) => current + info.Quantity.ToDecimal());
                // Same limit as MissingTrackingInformationCount, except that returns count against
                // CylindersReturned only when PrintShipsReturns is set.
                decimal calculatedQuantity = OrderLine.PrintShipsReturns ? (shipOrReturn == ShipOrReturn.Ship ? OrderLine.CylindersShipped : OrderLine.CylindersReturned) : CalculatedQuantityOrdered(true);
                if (calculatedQuantity > 0)
                {
                    // Example: limit 3 with valid rows totalling 4 turns every valid row in this
                    // direction into InvalidQuantity. Raising the limit to 5 later brings back
                    // those rows (held total 4 ≤ 5) unless their quantity is blank or "0".
                    if (totalLineQuantity > calculatedQuantity)
                    {
                        foreach (var viewModel in TrackingInformationViewModels.Where(vm => vm.ValidityState == TrackingInfoValidityState.IsValid && shipOrReturn == vm.ShipOrReturn))
                        {
                            viewModel.ValidityState = TrackingInfoValidityState.InvalidQuantity;
                        }
                    }
                    else if (totalRevertQuantity > 0 && totalRevertQuantity <= calculatedQuantity)
                    {
                        foreach (var viewModel in TrackingInformationViewModels.Where(vm => vm.ValidityState == TrackingInfoValidityState.InvalidQuantity && !string.IsNullOrEmpty(vm.Quantity) && !vm.Quantity.Matches("0") && shipOrReturn == vm.ShipOrReturn))
                        {
                            viewModel.ValidityState = TrackingInfoValidityState.IsValid;
                        }
                    }
                    Validate();
                }
                else
                {
                    // With a limit of zero or less, every row in this direction is dropped by
                    // replacing the collection with the rows of the other direction; Validate is
                    // not called on this path.
                    TrackingInformationViewModels = new System.Collections.ObjectModel.ObservableCollection<ITrackingInfoViewModel>(TrackingInformationViewModels.Where(vm => shipOrReturn != vm.ShipOrReturn).ToArray());
                }
            }

            base.QuantityChanged(shipOrReturn, bindingName);
        }

        /// <summary>
        /// Rebuilds OrderLine.Lots from scratch, so removed or invalid rows leave no lot behind;
        /// only IsValid rows are written.
        /// </summary>
        public override void Save()
        {
            OrderLine.Lots = new List<OrderLot>();
            foreach (var trackingInformationViewModel in TrackingInformationViewModels.Where(info => info.ValidityState == TrackingInfoValidityState.IsValid))
            {
                // Lots are merged by direction and lot number, and each extra match adds its own
                // quantity to the first lot's. For example, two verified rows for lot A with
                // quantities 2 and 3 save as one lot of 5.
                OrderLot existingLot = OrderLine.Lots.FirstOrDefault(lot => lot.ShipOrReturn == trackingInformationViewModel.ShipOrReturn && lot.LotNumber.Matches(trackingInformationViewModel.PrimaryIdentifier));
                if (existingLot != null)
                {
                    // A merged lot keeps the manufacturer lot number of the first row that created
                    // it.
                    existingLot.Quantity += trackingInformationViewModel.Quantity.ToDecimal();
                }
                else
                {
                    OrderLine.Lots.Add(new OrderLot()
                    {
                        LotNumber = trackingInformationViewModel.PrimaryIdentifier,
                        ManufacturerLotNumber = trackingInformationViewModel.SecondaryIdentifier,
                        Quantity = trackingInformationViewModel.Quantity.ToDecimal(),
                        ShipOrReturn = trackingInformationViewModel.ShipOrReturn
                    });
                }
            }
            // The lots are built before base.Save runs, so the base save sees the new list;
            // Validate afterwards refreshes the line state.
            base.Save();
            Validate();
        }

        /// <summary>
        /// Starts from the base result, resets the state to Valid, and then marks it Invalid if the
        /// base failed or lot checks fail. A required direction with missing quantity wins over the
        /// general invalid-row message, so at most one lot message is added.
        /// </summary>
        public sealed override ValidationResult Validate()
        {
            ValidationResult validationResult = base.Validate();
            bool isInvalid = !validationResult.IsValid;
            ValidationState = OrderLineValidationState.Valid;
            bool isMissingShip = IsMissingTrackingInformation(ShipOrReturn.Ship);
            bool isMissingReturn = IsMissingTrackingInformation(ShipOrReturn.Return);
            if (isMissingShip && IsTrackingInfoRequired(ShipOrReturn.Ship) || (IsTrackingInfoRequired(ShipOrReturn.Return) && isMissingReturn))
            {
                isInvalid = true;
                validationResult.Message.Add("Missing required lot number(s) or lot number quantities are invalid");
            }
            else if (TrackingInformationViewModels.Any(vm => vm.ValidityState == TrackingInfoValidityState.Invalid || vm.ValidityState == TrackingInfoValidityState.InvalidQuantity))
            {
                isInvalid = true;
                validationResult.Message.Add("Lot number(s) or lot number quantities are invalid");
            }
            // Set from both directions whether or not lots are required there, so optional lots
            // still show as missing.
            MissingTrackingInformation = isMissingShip || isMissingReturn;
            if (isInvalid || !validationResult.IsValid)
            {
                validationResult.IsValid = false;
                ValidationState = OrderLineValidationState.Invalid;
            }

            return validationResult;
        }

        /// <summary>
        /// Every row gets the confirmation-based delete and the verification flow of this class,
        /// plus the line's validation level, before it joins the collection.
        /// </summary>
        private void _AddTrackingInfoViewModel(ITrackingInfoViewModel viewModel)
        {
            viewModel.DeleteAction = _DeleteTrackingInformation;
            viewModel.VerifyAction = _VerifyTrackingInformation;
            viewModel.ValidationLevel = TrackingInfoValidationLevel;
            TrackingInformationViewModels.Add(viewModel);
        }

        /// <summary>
        /// Asks for confirmation first; the row is removed only when the user accepts.
        /// </summary>
        private void _DeleteTrackingInformation(ITrackingInfoViewModel trackingInfoViewModel)
        {
            DialogManager.Show(new DialogQuestion()
            {
                IsYesNoAlert = true,
                Title = "Delete Lot Number",
                Message = "Are you sure you want to delete Lot #: " + trackingInfoViewModel.PrimaryIdentifier + " ?",
                AcceptAction = () => { DeleteTrackingInformation(trackingInfoViewModel); }
            });
        }

        /// <summary>
        /// Falls back to a message naming the lot when the search gave no message, marks the row
        /// Invalid and revalidates the line.
        /// </summary>
        private void _HandleInvalidLot(ITrackingInfoViewModel viewModel, string message)
        {
            DialogManager.Show(new DialogMessage()
            {
                ButtonAcceptText = "OK",
                Message = message ?? "Lot number " + viewModel.PrimaryIdentifier + " is invalid for the item",
                Title = "Lot Number Validation"
            });
            viewModel.ValidityState = TrackingInfoValidityState.Invalid;
            Validate();
        }

        /// <summary>
        /// Only rows in Default or Invalid state are checked, so a row already valid is not flagged
        /// as a duplicate of itself. A match is another IsValid row in the same direction with the
        /// same lot number. A Default row becomes Invalid, and an Invalid row stays Invalid.
        /// </summary>
        private bool _IsDuplicate(ITrackingInfoViewModel trackingInfoViewModel, bool useMfgLotTracking)
        {
            bool isDuplicate = false;
            if (!useMfgLotTracking)
            {
                if (trackingInfoViewModel.ValidityState == TrackingInfoValidityState.Default || trackingInfoViewModel.ValidityState == TrackingInfoValidityState.Invalid)
                {
                    if (TrackingInformationViewModels.Any(info => info.ValidityState == TrackingInfoValidityState.IsValid && info.ShipOrReturn == trackingInfoViewModel.ShipOrReturn && info.PrimaryIdentifier.Matches(trackingInfoViewModel.PrimaryIdentifier)))
                    {
                        isDuplicate = true;
                        DialogManager.Show(new DialogMessage()
                        {
                            ButtonAcceptText = "OK",
                            Message = "Lot number already added on this line",
                            Title = "Lot Number Validation"
                        });
                        if (trackingInfoViewModel.ValidityState == TrackingInfoValidityState.Default)
                        {
                            trackingInfoViewModel.ValidityState = TrackingInfoValidityState.Invalid;
                        }
                    }
                }
            }
            return isDuplicate;
        }

        /// <summary>
        /// Unlike IsTrackingInfoRequired and IsTrackingInfoOptional, the return direction here does
        /// not also depend on expanded lot tracking being enabled.
        /// </summary>
        private bool _IsTrackingInfoVerified(ShipOrReturn shipOrReturn)
        {
            //Range validation level does not have a verification step (lot number does not have to exist yet).
            bool isVerified = TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionOptionalAndVerified || TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionRequiredAndVerified;
            if (shipOrReturn == ShipOrReturn.Return)
            {
                isVerified = isVerified && !StaticConfiguration.Order.DoNotCollectLotsOnCylinderReturns;
            }

            return isVerified;
        }

        /// <summary>
        /// Runs before any search. It rejects duplicates and limits the row's quantity to the
        /// direction's limit minus the valid rows holding other lot numbers.
        /// </summary>
        private bool _PassesLocalTrackingInfoVerification(ITrackingInfoViewModel trackingInfoViewModel)
        {
            bool passes = true;
            if (_IsDuplicate(trackingInfoViewModel, mUseMfgLotTracking))
            {
                passes = false;
            }
            else
            {
                // Valid rows with the same lot number are left out of the sum, so re-verifying a
                // row does not count its own earlier quantity. Example: Ships 5 with other valid
                // ship lots totalling 3 leaves 2, so an entry of 3 fails and reports a total lot
                // quantity of 6 against 5.
                decimal existingLineQuanity = TrackingInformationViewModels.Any(info => info.ValidityState == TrackingInfoValidityState.IsValid
                && info.ShipOrReturn == trackingInfoViewModel.ShipOrReturn
                && !info.PrimaryIdentifier.StringsNullTrimMatchIgnoreCase(trackingInfoViewModel.PrimaryIdentifier))
                    ? TrackingInformationViewModels.Where(info => info.ValidityState == TrackingInfoValidityState.IsValid
                    && info.ShipOrReturn == trackingInfoViewModel.ShipOrReturn
                    && !info.PrimaryIdentifier.StringsNullTrimMatchIgnoreCase(trackingInfoViewModel.PrimaryIdentifier)).Sum(info => info.Quantity.ToDecimal()) : 0;
                decimal compareValue;
                if (OrderLine.PrintShipsReturns)
                {
                    compareValue = trackingInfoViewModel.ShipOrReturn == ShipOrReturn.Ship ? Ships.ToDecimal() : Returns.ToDecimal();
                }
                else
                {
                    compareValue = CalculatedQuantityOrdered(true);
                }
                decimal availableLineQuantity = compareValue - existingLineQuanity;
                if (trackingInfoViewModel.Quantity.ToDecimal() > availableLineQuantity)
                {
                    passes = false;
                    // Picks the word for the message: return for returns, ship when ships and
                    // returns are printed, otherwise order.
                    string shipOrReturn = trackingInfoViewModel.ShipOrReturn == ShipOrReturn.Return ? "return" : OrderLine.PrintShipsReturns ? "ship" : "order";
                    DialogManager.Show(new DialogMessage()
                    {
                        ButtonAcceptText = "OK",
                        Message = $"Entered lot quantity of {trackingInfoViewModel.Quantity.ToDecimal()} will result in a " +
                        $"total lot quantity of {(trackingInfoViewModel.Quantity.ToDecimal() + existingLineQuanity)} " +
                        $"which is greater than the total {shipOrReturn} quantity of {compareValue}.",
                        Title = "Lot Number Validation"
                    });
                    // A new row becomes Invalid, while a row that was already valid gets its
                    // earlier quantity back through RevertQuantity.
                    if (trackingInfoViewModel.ValidityState == TrackingInfoValidityState.Default)
                    {
                        trackingInfoViewModel.ValidityState = TrackingInfoValidityState.Invalid;
                    }
                    else if (trackingInfoViewModel.ValidityState == TrackingInfoValidityState.IsValid)
                    {
                        trackingInfoViewModel.RevertQuantity();
                    }
                }
            }
            return passes;
        }

        /// <summary>
        /// QuantityAvailable is set first because ValidateTrackingInfoQuantity reads it. The row
        /// becomes IsValid or InvalidQuantity, the update action is told Verified or Refresh to
        /// match, and the given line view model is validated.
        /// </summary>
        private void _SetValidityState(ITrackingInfoViewModel viewModel, decimal availableQuantity, Action<ITrackingInfoViewModel, TrackingInfoUpdateType> updateAction, OrderLineViewModelCylinderLotTracked orderLineViewModel)
        {
            viewModel.QuantityAvailable = availableQuantity;
            viewModel.ValidityState = orderLineViewModel.ValidateTrackingInfoQuantity(viewModel) ? TrackingInfoValidityState.IsValid : TrackingInfoValidityState.InvalidQuantity;
            if (viewModel.ValidityState == TrackingInfoValidityState.IsValid)
            {
                updateAction.Invoke(viewModel, TrackingInfoUpdateType.Verified);
            }
            else if (viewModel.ValidityState == TrackingInfoValidityState.InvalidQuantity)
            {
                updateAction.Invoke(viewModel, TrackingInfoUpdateType.Refresh);
            }
            orderLineViewModel.Validate();
        }

        /// <summary>
        /// Entry point for a row's verify action. Rows already verified only have their quantity
        /// checked again; new or invalid rows are looked up in inventory when the validation level
        /// asks for it.
        /// </summary>
        private async void _VerifyTrackingInformation(ITrackingInfoViewModel viewModel)
        {
            if (_PassesLocalTrackingInfoVerification(viewModel))
            {
                if (viewModel.ValidityState == TrackingInfoValidityState.InvalidQuantity || viewModel.ValidityState == TrackingInfoValidityState.IsValid)
                {
                    // A row verified before keeps its stored available quantity, or 999 when none
                    // was stored.
                    _SetValidityState(viewModel, viewModel.QuantityAvailable ?? 999, TrackingInfoUpdatedAction, this);
                }
                else
                {
                    Dictionary<int, LotTrackingInformationResponse> lotDictionary;
                    // Stays -1 when no search runs or when the single found item has no matching
                    // lot.
                    decimal availableQuantity = -1;
                    bool success;
                    if (_IsTrackingInfoVerified(viewModel.ShipOrReturn))
                    {
                        mIsInteractiveSearch = true;
                        // The search always runs in the ship direction, whatever the row's
                        // direction.
                        var inventoryResult = await ExecuteTrackingInfoSearch(viewModel.PrimaryIdentifier, ShipOrReturn.Ship);
                        mIsInteractiveSearch = false;

                        success = inventoryResult.Success && inventoryResult.Value != null && inventoryResult.Value.Any();
                        if (success)
                        {
                            // With several matches the user picks a lot from an action sheet.
                            // success is set to false so the common step below is skipped, and the
                            // sheet's callbacks finish the row instead.
                            if (inventoryResult.Value.Count > 1)
                            {
                                // The choices are the lots the found items hold at their locations.
                                List<LotTrackingInformationResponse> lots = ModelTranslator.TranslateInventoryItemsToLots(inventoryResult.Value);
                                success = false;
                                int count = 0;
                                // Indexes the lots by their position so the selected prompt index
                                // maps back to the lot it came from.
                                lotDictionary = new Dictionary<int, LotTrackingInformationResponse>();
                                foreach (var lot in lots)
                                {
                                    lotDictionary.Add(count, lot);
                                    count++;
                                }
                                DialogManager.Show(new DialogActionSheet()
                                {
                                    Title = "Select TIMS Lot Number",
                                    Prompts = lots.Select(lot => lot.LotNumber).ToList(),
                                    SelectedAction = (int selectedAction) =>
                                    {
                                        viewModel.PrimaryIdentifier = lotDictionary[selectedAction].LotNumber;
                                        viewModel.SecondaryIdentifier = lotDictionary[selectedAction].ManufacturerLotNumber;
                                        // Available stock is received minus sold plus adjustment;
                                        // for example 10 received, 4 sold and an adjustment of -1
                                        // leave 5.
                                        availableQuantity = lotDictionary[selectedAction].QuantityReceived - lotDictionary[selectedAction].QuantitySold + lotDictionary[selectedAction].AdjustmentQuantity;
                                        if (string.IsNullOrEmpty(viewModel.Quantity))
                                        {
                                            viewModel.Quantity = "1";
                                        }
                                        // The picked lot number may differ from what was typed, so
                                        // the duplicate check runs again for the new number,
                                        // ignoring the manufacturer lot setting.
                                        if (!_IsDuplicate(viewModel, false))
                                        {
                                            _SetValidityState(viewModel, availableQuantity, TrackingInfoUpdatedAction, this);
                                        }
                                    },
                                    CancelledAction = () =>
                                    {
                                        // Cancelling the choice leaves the row Invalid and
                                        // revalidates the line.
                                        viewModel.ValidityState = TrackingInfoValidityState.Invalid;
                                        Validate();
                                    }
                                });
                            }
                            else
                            {
                                // A single match gives the matched lot's available stock by the same rule.
                                Lot lot = FindLot(inventoryResult.Value[0], viewModel.PrimaryIdentifier);
                                if (lot != null)
                                {
                                    availableQuantity = lot.QuantityReceived - lot.QuantitySold + lot.AdjustmentQuantity;
                                }
                            }
                        }
                        else
                        {
                            // A failed search or one with no matching gas items is treated as an
                            // invalid lot, using the search's message when it has one.
                            _HandleInvalidLot(viewModel, inventoryResult.Message);
                        }
                    }
                    else
                    {
                        // When the validation level has no verification step, the lot is accepted
                        // without a search.
                        success = true;
                    }

                    if (success)
                    {
                        // An empty quantity defaults to 1 before the quantity check, both here and
                        // after a lot is picked.
                        if (string.IsNullOrEmpty(viewModel.Quantity))
                        {
                            viewModel.Quantity = "1";
                        }
                        _SetValidityState(viewModel, availableQuantity, TrackingInfoUpdatedAction, this);
                    }
                }
            }
            // Runs on every path, including when the local check fails or the action sheet is
            // still open.
            Validate();
        }

        /// <summary>
        /// Returns false for a blank or exactly "0" quantity (after trimming) or one that does not
        /// parse as a decimal, and shows a dialog in each case.
        /// </summary>
        protected bool ValidateTrackingInfoQuantity(ITrackingInfoViewModel viewModel)
        {
            bool passes = true;
            string quantity = viewModel.Quantity.NullTrim();

            if (string.IsNullOrEmpty(quantity) || quantity == "0")
            {
                passes = false;
                DialogManager.Show(new DialogMessage()
                {
                    ButtonAcceptText = "OK",
                    Message = "Lot quantity must be non-zero",
                    Title = "Lot Number Validation"
                });
            }
            else
            {
                decimal tempQuantity;
                // The untrimmed text is parsed here, while the blank or zero test above used the
                // trimmed text.
                if (!decimal.TryParse(viewModel.Quantity, out tempQuantity))
                {
                    passes = false;
                    DialogManager.Show(new DialogMessage()
                    {
                        ButtonAcceptText = "OK",
                        Message = "Invalid quantity",
                        Title = "Lot Number Validation"
                    });
                }
                else if (viewModel.ShipOrReturn == ShipOrReturn.Ship)
                {
                    // For shipments the parsed quantity is compared with QuantityAvailable, or 999
                    // when none is set, and a warning dialog is shown when it is larger.
                    if (tempQuantity > (viewModel.QuantityAvailable ?? 999))
                    {
                        DialogManager.Show(new DialogMessage()
                        {
                            ButtonAcceptText = "OK",
                            Message = "Quantity is greater than quantity available",
                            Title = "Lot Number Validation"
                        });
                    }
                }
            }

            return passes;
        }
    }
}
