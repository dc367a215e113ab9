/*
 * Keeps an order line's lot numbers for a lot-tracked hardgood item in line with its ordered
 * quantity. The constructor loads the line's saved lots as already valid entries. Each added entry
 * gets delete and verify callbacks. Verifying an entry first runs local checks for duplicates and
 * over-allocation. When the validation level requires it, a barcode inventory search follows, and
 * several matches open a lot picker. Quantity and unit changes mark entries valid or invalid
 * again, Validate sets the line's state and messages, and Save writes only valid entries back to
 * OrderLine.Lots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Order;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
  public class OrderLineViewModelHardgoodLotTracked: OrderLineViewModelHardgood
  {
    /// <summary>
    /// True only while _VerifyTrackingInformation awaits its own search, so
    /// ExecuteTrackingInfoSearch shows the loading dialog for user-started verification only.
    /// </summary>
    private bool mIsInteractiveSearch;
    private bool mUseMfgLotTracking;

    public OrderLineViewModelHardgoodLotTracked(OrderLine orderline) : base(orderline)
    {
      // Runs first because HasTrackingInformation and every added entry read
      // TrackingInfoValidationLevel.
      SetValidationLevel(false);
      HasTrackingInformation = TrackingInfoValidationLevel != TrackingInfoValidationLevel.CollectionNotRequiredOrVerified;
      mUseMfgLotTracking = StaticConfiguration.Order.UseMfgLotNumberTracking;

      if (orderline.Lots.HasData())
      {
        foreach (OrderLot lot in orderline.Lots)
        {
          // Saved lots are rebuilt as ship entries and marked IsValid without a new search, so
          // they count toward the ordered quantity at once.
          var trackingInformation = new TrackingInformation
          {
            PrimaryIdentifier = lot.LotNumber,
            SecondaryIdentifier = lot.ManufacturerLotNumber,
            Quantity = lot.Quantity,
            ShipOrReturn = ShipOrReturn.Ship
          };
          var trackingInfoViewModel = OrderLineViewModelFactory.CreateTrackingInformationViewModel(orderline, trackingInformation);
          trackingInfoViewModel.ValidityState = TrackingInfoValidityState.IsValid;
          _AddTrackingInfoViewModel(trackingInfoViewModel);
        }
      }
      // Sets the line's validation state from the loaded lots before any user edit.
      Validate();
    }

    public override bool HasTrackingInformation { get; set; }

    public override bool IsLotTracked => true;

    public override string SelectedUnitOfMeasure
    {
      get { return base.SelectedUnitOfMeasure; }
      set
      {
        // A null unit is ignored; any other value re-runs the quantity check so lot totals are
        // compared with the order quantity again.
        if (value != null)
        {
          base.SelectedUnitOfMeasure = value;
          QuantityChanged(ShipOrReturn.Ship, string.Empty);
        }
      }
    }

    /// <summary>
    /// Lots on this line are always shipped, so the setter discards assignments.
    /// </summary>
    public override ShipOrReturn ShipOrReturn
    {
      get { return ShipOrReturn.Ship; }
      set { }
    }

    public override bool TrackingInformationDependsOnQuantity => true;

    public override ITrackingInfoViewModel AddTrackingInfoViewModel(Inventory inventoryItem)
    {
      return base.AddTrackingInfoViewModel(inventoryItem);
    }

    public override void AddTrackingInfoViewModel(ITrackingInfoViewModel viewModel)
    {
      _AddTrackingInfoViewModel(viewModel);
    }

    public override void DeleteTrackingInformation(ITrackingInfoViewModel trackingInfoViewModel)
    {
      // Matches by UniqueKey, so Single throws if no entry or more than one entry has the key. The
      // removal happens before the update callback and Validate, so both see the shortened list.
      var viewModelToDelete = TrackingInformationViewModels.Single(viewModel => viewModel.UniqueKey == trackingInfoViewModel.UniqueKey);
      TrackingInformationViewModels.Remove(viewModelToDelete);
      TrackingInfoUpdatedAction(trackingInfoViewModel, TrackingInfoUpdateType.Delete);
      Validate();
    }

    public override async Task<Result<List<Inventory>>> ExecuteTrackingInfoSearch(string barcode, ShipOrReturn shipOrReturn)
    {
      if (mIsInteractiveSearch)
      {
        UserDialogs.ShowLoading("Verifying lot number...");
      }
      // The search always runs as Ship, whatever direction the caller passed.
      Result<List<Inventory>> results = await base.ExecuteTrackingInfoSearch(barcode, ShipOrReturn.Ship).ConfigureAwait(false);
      if (mIsInteractiveSearch)
      {
        UserDialogs.HideLoading();
      }

      if (results.Success && results.Value.HasData())
      {
        // Keeps only hardgood items whose supplier and part match this line, trimmed and
        // case-insensitive. The result list is then replaced, so a successful search with no
        // matching item returns an empty list.
        var inventoryLots = results.Value.Where(item => ((item.Supplier.StringsNullTrimMatchIgnoreCase(OrderLine.Supplier)) && (item.Part.StringsNullTrimMatchIgnoreCase(OrderLine.Part) && item.ItemType == MobileCore.Models.Enums.ItemType.Hardgood)));

        results.Value = new List<Inventory>();

        if (inventoryLots.HasData())
        {
          results.Value.AddRange(inventoryLots.ToList());
        }
      }
      return results;
    }

    public override bool IsMissingTrackingInformation(ShipOrReturn shipOrReturn)
    {
      return MissingTrackingInformationCount(shipOrReturn) > 0;
    }

    public override bool IsTrackingInfoOptional(ShipOrReturn shipOrReturn)
    {
      return shipOrReturn == ShipOrReturn.Ship &&
        ((TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionOptionalAndVerified) ||
         (TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionOptionalButNotVerified));
    }

    public override bool IsTrackingInfoRequired(ShipOrReturn shipOrReturn)
    {
      return shipOrReturn == ShipOrReturn.Ship &&
        ((TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionRequiredAndVerified) ||
         (TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionRequiredButNotVerified));
    }

    /// <summary>
    /// Ordered quantity minus the sum of valid entries with a non-empty quantity, or 0 when lots
    /// are neither optional nor required. For example, 10 ordered with valid lots of 4 and 3 gives
    /// 3 missing. Over-allocation gives a negative count, which IsMissingTrackingInformation does
    /// not treat as missing.
    /// </summary>
    public override decimal MissingTrackingInformationCount(ShipOrReturn shipOrReturn)
    {
      decimal missingTrackingInformationCount = 0;
      if (IsTrackingInfoOptional(shipOrReturn) || IsTrackingInfoRequired(shipOrReturn))
      {
        var validLotQuantity = 0m;
        foreach (var item in TrackingInformationViewModels.Where(vm => !string.IsNullOrEmpty(vm.Quantity.NullTrim()) && vm.ValidityState == TrackingInfoValidityState.IsValid))
        {
          validLotQuantity = Convert.ToDecimal(item.Quantity) + validLotQuantity;
        }
        missingTrackingInformationCount = CalculatedQuantityOrdered(true) - validLotQuantity;
      }
      return missingTrackingInformationCount;
    }

    /// <summary>
    /// Needs to be called when a quantity is changed so that tracking information (for lot tracked items)
    /// can be updated/verified accordingly
    /// </summary>
    public override void QuantityChanged(ShipOrReturn shipOrReturn, string bindingName)
    {
      // Totals are taken before any state changes, so both branches below compare against the
      // states as they were on entry.
      var totalVerifiedQuantity = TrackingInformationViewModels.Any(info => info.ValidityState == TrackingInfoValidityState.IsValid)
                 ? TrackingInformationViewModels.Where(info => info.ValidityState == TrackingInfoValidityState.IsValid)
                                                    .Sum(info => info.Quantity.ToDecimal())
                 : 0;

      var totalInvalidQuantity = TrackingInformationViewModels.Any(info => info.ValidityState == TrackingInfoValidityState.InvalidQuantity)
                 ? TrackingInformationViewModels.Where(info => info.ValidityState == TrackingInfoValidityState.InvalidQuantity)
                                                    .Sum(info => info.Quantity.ToDecimal())
                 : 0;

      var calculatedQuantity = CalculatedQuantityOrdered(true);

      if (calculatedQuantity > 0)
      {
        // If valid lots exceed the new order quantity, every valid entry is flagged, not just the
        // excess one. For example, 5 ordered with valid lots of 3 and 4 marks both
        // InvalidQuantity.
        if (totalVerifiedQuantity > calculatedQuantity)
        {
          foreach (var viewModel in TrackingInformationViewModels.Where(vm => vm.ValidityState == TrackingInfoValidityState.IsValid))
          {
            viewModel.ValidityState = TrackingInfoValidityState.InvalidQuantity;
          }
        }
        else if (totalInvalidQuantity > 0 && (totalInvalidQuantity <= (calculatedQuantity - totalVerifiedQuantity)))
        {
          // Quantity-flagged entries become valid again only if their whole total fits the
          // remaining room. For example, 10 ordered, 4 valid and 5 flagged gives 5 <= 6, so the
          // flagged entries with a non-zero quantity become valid.
          foreach (var viewModel in TrackingInformationViewModels.Where(vm => vm.ValidityState == TrackingInfoValidityState.InvalidQuantity && (!String.IsNullOrEmpty(vm.Quantity))
            && (!vm.Quantity.Matches("0"))))
          {
            viewModel.ValidityState = TrackingInfoValidityState.IsValid;
          }
        }

        Validate();
      }
      else
      {
        // A zero or negative order quantity replaces the collection, which drops every lot entry,
        // and Validate is not called on this path.
        TrackingInformationViewModels = new System.Collections.ObjectModel.ObservableCollection<ITrackingInfoViewModel>();
      }

      base.QuantityChanged(shipOrReturn, bindingName);
    }

    public override void Save()
    {
      // Lots are rebuilt from scratch, so entries that are Default, Invalid or InvalidQuantity are
      // never saved.
      OrderLine.Lots = new List<OrderLot>();

      foreach (var trackingInformationViewModel in TrackingInformationViewModels.Where(info => info.ValidityState == TrackingInfoValidityState.IsValid))
      {
        var existingLot = OrderLine.Lots.FirstOrDefault(lot => lot.ShipOrReturn == trackingInformationViewModel.ShipOrReturn && lot.LotNumber.Matches(trackingInformationViewModel.PrimaryIdentifier));
        if (existingLot != null)
        {
          // A repeated lot number adds the repeated entry's quantity to the stored quantity.
          existingLot.Quantity += trackingInformationViewModel.Quantity.ToDecimal();
        }
        else
        {
          OrderLine.Lots.Add(new OrderLot
          {
            LotNumber = trackingInformationViewModel.PrimaryIdentifier,
            ManufacturerLotNumber = trackingInformationViewModel.SecondaryIdentifier,
            Quantity = trackingInformationViewModel.Quantity.ToDecimal(),
            ShipOrReturn = trackingInformationViewModel.ShipOrReturn
          });
        }
      }
      base.Save();
      Validate();
    }

    /// <summary>
    /// Sealed because the constructor calls it. ValidationState is reset to Valid first and set to
    /// Invalid only when the base result or a lot check fails.
    /// </summary>
    public sealed override ValidationResult Validate()
    {
      var result = base.Validate();
      var isInvalid = !result.IsValid;
      ValidationState = OrderLineValidationState.Valid;

      var isMissingLotInfo = IsMissingTrackingInformation(ShipOrReturn.Ship);

      // When lots are required, any shortfall makes the line invalid. When lots are optional, a
      // shortfall counts only if some entry is flagged Invalid or InvalidQuantity.
      if (isMissingLotInfo && IsTrackingInfoRequired(ShipOrReturn.Ship))
      {
        isInvalid = true;
        result.Message.Add("Missing required lot number(s) or lot number quantities are invalid");
      }
      else if (isMissingLotInfo)
      {
        if (TrackingInformationViewModels.Any(vm => vm.ValidityState == TrackingInfoValidityState.Invalid || vm.ValidityState == TrackingInfoValidityState.InvalidQuantity))
        {
          isInvalid = true;
          result.Message.Add("Lot number(s) or lot number quantities are invalid");
        }
      }
      
      
      // Set on both paths, so a line with optional lots can be valid yet still report missing lot
      // information.
      MissingTrackingInformation = isMissingLotInfo;
      if (isInvalid || !result.IsValid)
      {
        result.IsValid = false;
        ValidationState = OrderLineValidationState.Invalid;
      }

      return result;
    }

    private void _AddTrackingInfoViewModel(ITrackingInfoViewModel viewModel)
    {
      // These callbacks let each row route its delete and verify requests back to this line's
      // confirmation and verification logic.
      viewModel.DeleteAction = _DeleteTrackingInformation;
      viewModel.VerifyAction = _VerifyTrackingInformation;
      viewModel.ValidationLevel = TrackingInfoValidationLevel;
      TrackingInformationViewModels.Add(viewModel);
    }

    private void _DeleteTrackingInformation(ITrackingInfoViewModel trackingInfoViewModel)
    {
      // Deletion happens only in AcceptAction, so declining leaves the entry in place.
      DialogManager.Show(new DialogQuestion
      {
        IsYesNoAlert = true,
        Title = "Delete Lot Number",
        Message = "Are you sure you want to delete Lot #: " + trackingInfoViewModel.PrimaryIdentifier + " ?",
        AcceptAction = () => DeleteTrackingInformation(trackingInfoViewModel)
      });
    }

    private void _HandleInvalidLot(ITrackingInfoViewModel viewModel, string message)
    {
      DialogManager.Show(new DialogMessage
      {
        ButtonAcceptText = "OK",
        Message = message ?? "Lot number " + viewModel.PrimaryIdentifier + " is invalid for the item",
        Title = "Lot Number Validation"
      });
      viewModel.ValidityState = TrackingInfoValidityState.Invalid;
      Validate();
    }

    /// <summary>
    /// Runs only when manufacturer lot tracking is off, and only for entries that are Default or
    /// Invalid. A lot already valid on the line is the duplicate. A Default entry becomes Invalid,
    /// and an Invalid entry keeps its state.
    /// </summary>
    private bool _IsDuplicate(ITrackingInfoViewModel trackingInfoViewModel, bool useMfgLotTracking)
    {
      var isDuplicate = false;
      if (useMfgLotTracking == false)
      {
        if (trackingInfoViewModel.ValidityState == TrackingInfoValidityState.Default || trackingInfoViewModel.ValidityState == TrackingInfoValidityState.Invalid)
        {
          if (TrackingInformationViewModels.Any(info => info.ValidityState == TrackingInfoValidityState.IsValid && info.PrimaryIdentifier.Matches(trackingInfoViewModel.PrimaryIdentifier)))
          {
            isDuplicate = true;
            DialogManager.Show(new DialogMessage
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
    /// Only the two "AndVerified" levels lead to an inventory search. The "ButNotVerified" levels
    /// accept the lot as typed.
    /// </summary>
    private bool _IsTrackingInfoVerified(ShipOrReturn shipOrReturn)
    {
      return shipOrReturn == ShipOrReturn.Ship &&
        ((TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionRequiredAndVerified) ||
         (TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionOptionalAndVerified));
    }

    private bool _PassesLocalTrackingInfoVerification(ITrackingInfoViewModel trackingInfoViewModel)
    {
      var passesVerification = true;

      if (_IsDuplicate(trackingInfoViewModel, mUseMfgLotTracking))
      {
        passesVerification = false;
      }
      else
      {
        // Entries with the same primary identifier (trimmed, ignore case) are left out, so an
        // edited lot's old quantity does not count against its new one.
        var totalVerifiedQuantity = TrackingInformationViewModels.Any(info => info.ValidityState == TrackingInfoValidityState.IsValid && 
                                                                      !info.PrimaryIdentifier.StringsNullTrimMatchIgnoreCase(trackingInfoViewModel.PrimaryIdentifier))
                                      ? TrackingInformationViewModels.Where(info => info.ValidityState == TrackingInfoValidityState.IsValid &&
                                                                     !info.PrimaryIdentifier.StringsNullTrimMatchIgnoreCase(trackingInfoViewModel.PrimaryIdentifier))
                                                                   .Sum(info => info.Quantity.ToDecimal())
                                      : 0;
        var calculatedQuantity = CalculatedQuantityOrdered(true);
        var quantityRemainingRequired = calculatedQuantity - totalVerifiedQuantity;

        // For example, with 10 ordered and other valid lots of 6, entering 5 leaves only 4
        // remaining. The message then reports a total of 11 against 10.
        if (trackingInfoViewModel.Quantity.ToDecimal() > quantityRemainingRequired)
        {
          passesVerification = false;
          DialogManager.Show(new DialogMessage
          {
            ButtonAcceptText = "OK",
            Message = $"Entered lot quantity of {trackingInfoViewModel.Quantity.ToDecimal()} will result in a " +
                      $"total lot quantity of {trackingInfoViewModel.Quantity.ToDecimal() + totalVerifiedQuantity} " +
                      $"which is greater than the total order quantity of {calculatedQuantity}.",
                    Title = "Lot Number Validation"
          });
          // A new entry is flagged Invalid. An entry that was already valid gets its previous
          // quantity back instead, so it stays valid.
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

      return passesVerification;
    }

    private void _SetValidityState(ITrackingInfoViewModel viewModel, decimal availableQuantity,
                                   Action<ITrackingInfoViewModel, TrackingInfoUpdateType> updateAction, OrderLineViewModelHardgoodLotTracked orderLineViewModel)
    {
      // Set before the check because ValidateTrackingInfoQuantity compares the quantity with
      // QuantityAvailable.
      viewModel.QuantityAvailable = availableQuantity;
      viewModel.ValidityState = orderLineViewModel.ValidateTrackingInfoQuantity(viewModel) ? TrackingInfoValidityState.IsValid : TrackingInfoValidityState.InvalidQuantity;
      if (viewModel.ValidityState == TrackingInfoValidityState.IsValid)
      {
        // A passing entry is reported as Verified and a failing one as Refresh, and the owning
        // line is then revalidated.
        updateAction(viewModel, TrackingInfoUpdateType.Verified);
      }
      else if (viewModel.ValidityState == TrackingInfoValidityState.InvalidQuantity)
      {
        updateAction(viewModel, TrackingInfoUpdateType.Refresh);
      }
      orderLineViewModel.Validate();
    }

    /// <summary>
    /// async void because it is a row callback, so nothing awaits it. Validate at the end runs even
    /// when local checks fail, and it can run before a lot picker choice arrives.
    /// </summary>
    private async void _VerifyTrackingInformation(ITrackingInfoViewModel viewModel)
    {
      if (_PassesLocalTrackingInfoVerification(viewModel))
      {
        // Stays at decimal.MaxValue unless a lot is picked. A search with a single match or no
        // search at all therefore verifies against no quantity limit here.
        decimal availableQuantity = decimal.MaxValue;
        // If the validity state is AvailableQuantityInvalid, this is just a quantity that has changed, not the primary lot number
        if (viewModel.ValidityState == TrackingInfoValidityState.InvalidQuantity || viewModel.ValidityState == TrackingInfoValidityState.IsValid)
        {
          // A quantity edit on a known lot reuses the stored available quantity, or 999 when none
          // is known, and skips the search.
          _SetValidityState(viewModel, viewModel.QuantityAvailable ?? 999, TrackingInfoUpdatedAction, this);
        }
        else
        {
          var lots = new List<LotTrackingInformationResponse>();
          var verifyWithoutLot = true;

          if (_IsTrackingInfoVerified(viewModel.ShipOrReturn))
          {
            mIsInteractiveSearch = true;
            Result<List<Inventory>> result = await ExecuteTrackingInfoSearch(viewModel.PrimaryIdentifier, ShipOrReturn.Ship).ConfigureAwait(false);
            mIsInteractiveSearch = false;

            verifyWithoutLot = result.Success && result.Value.HasData();

            if (verifyWithoutLot)
            {
              // A single match falls through to the verifyWithoutLot branch below. Several matches
              // switch it off and hand the decision to the action sheet.
              if (result.Value.Count > 1)
              {
                int count = 0;
                verifyWithoutLot = false;
                // The choices are the lots the found items hold at their locations.
                lots.AddRange(ModelTranslator.TranslateInventoryItemsToLots(result.Value));
                // Keys are the positions in lots, which are also the positions of the prompts, so
                // the sheet's selected index finds the chosen lot.
                Dictionary<int, LotTrackingInformationResponse> lotDictionary = new Dictionary<int, IxreVio.Tims.Models.LotTrackingInformationResponse>();
                foreach (LotTrackingInformationResponse lot in lots)
                {
                  lotDictionary.Add(count, lot);
                  count++;
                }

                DialogManager.Show(new DialogActionSheet
                {
                  Title = "Select TIMS Lot Number",
                  Prompts = lots.Select((lot) => lot.LotNumber).ToList(),
                  SelectedAction = (selectedAction) =>
                  {
                    viewModel.PrimaryIdentifier = lotDictionary[selectedAction].LotNumber;
                    viewModel.SecondaryIdentifier = lotDictionary[selectedAction].ManufacturerLotNumber;
                    // The lot's available quantity is received minus sold plus adjustment. For
                    // example, 20 received, 8 sold and 1 adjusted gives 13.
                    availableQuantity = lotDictionary[selectedAction].QuantityReceived - lotDictionary[selectedAction].QuantitySold +
                        lotDictionary[selectedAction].AdjustmentQuantity;
                    if (string.IsNullOrEmpty(viewModel.Quantity))
                    {
                      viewModel.Quantity = "1";
                    }
                    // Passes false so the duplicate check runs even with manufacturer lot tracking
                    // on, because the picked lot number may already be on the line.
                    if (!_IsDuplicate(viewModel, false))
                    {
                      _SetValidityState(viewModel, availableQuantity, TrackingInfoUpdatedAction, this);
                    }
                  },
                  CancelledAction = () =>
                  {
                    // Dismissing the picker leaves the entry Invalid, so it is never saved.
                    viewModel.ValidityState = TrackingInfoValidityState.Invalid;
                    Validate();
                  }
                });
              }
            }
            else
            {
              // Reached when the search fails or no item matches this line's supplier, part and
              // hardgood type.
              _HandleInvalidLot(viewModel, result.Message);
            }
          }
          else
          {
            verifyWithoutLot = true;
          }

          if (verifyWithoutLot)
          {
            // An empty quantity defaults to one unit before the quantity check, which would
            // otherwise reject it.
            if (string.IsNullOrEmpty(viewModel.Quantity))
            {
              viewModel.Quantity = "1";
            }
            _SetValidityState(viewModel, availableQuantity, TrackingInfoUpdatedAction, this);
          }
        }
      }

      Validate();
    }

    /// <summary>
    /// Rejects an empty or "0" quantity and any text that does not parse as a decimal. A parsed
    /// quantity above the available amount (999 when none is known) only shows a warning, and
    /// passed stays true.
    /// </summary>
    protected bool ValidateTrackingInfoQuantity(ITrackingInfoViewModel viewModel)
    {
      var passed = true;

      var quantity = viewModel.Quantity.NullTrim();
      if (string.IsNullOrEmpty(quantity) || quantity == "0")
      {
        passed = false;
        DialogManager.Show(new DialogMessage
        {
          ButtonAcceptText = "OK",
          Message = "Lot quantity must be non-zero",
          Title = "Lot Number Validation"
        });
      }
      else if (decimal.TryParse(viewModel.Quantity, out decimal quantityIn))
      {
        if (quantityIn > (viewModel.QuantityAvailable ?? 999))
        {
          DialogManager.Show(new DialogMessage
          {
            ButtonAcceptText = "OK",
            Message = "Quantity is greater than quantity available",
            Title = "Lot Number Validation"
          });
        }
      }
      else
      {
        passed = false;
        DialogManager.Show(new DialogMessage
        {
          ButtonAcceptText = "OK",
          Message = "Invalid quantity",
          Title = "Lot Number Validation"
        });
      }
      return passed;
    }
  }
}
