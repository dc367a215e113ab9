/*
 * Manages the serial numbers of a serial-tracked hardgood order line, one tracking entry per
 * serial with quantity one and always for shipping. The constructor loads the line's saved serials
 * as already valid. AddAdditionalOrderInformation collects the serials used on the order's other
 * lines. Each entry's VerifyAction rejects serials already on this line or order, then, at some
 * validation levels, confirms them by an inventory search. Validate runs after every add, delete,
 * verification and save to refresh the missing and too-many state, and Save writes the valid
 * serials back to the order line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public class OrderLineViewModelHardgoodSerialTracked : OrderLineViewModelHardgood
	{
		public OrderLineViewModelHardgoodSerialTracked(OrderLine orderline) : base(orderline)
		{
			// Runs before any saved serial is added; _AddTrackingInfoViewModel copies
			// TrackingInfoValidationLevel onto each entry when it is added.
			SetValidationLevel(true);

			if (orderline.HardgoodSerialNumbers.HasData())
			{
				foreach (var serialNumber in orderline.HardgoodSerialNumbers)
				{
					var viewModel = _CreateTrackingInformationViewModel(serialNumber.SerialNumber);
					// Saved serials skip verification, so they count toward the quantity at once
					// and are written back by Save.
					viewModel.ValidityState = TrackingInfoValidityState.IsValid;

					_AddTrackingInfoViewModel(viewModel);
				}
			}

			// Sets ValidationState and MissingTrackingInformation from the serials just loaded.
			Validate();
		}

		public override bool HasTrackingInformation => !OrderLine.IsQuote;

		public override bool IsSerialTracked { get { return true; } }

		public override ShipOrReturn ShipOrReturn
		{
			get { return ShipOrReturn.Ship; }
			// Assignments are ignored, so this line is always treated as a shipment.
			set { }
		}

		public override bool TrackingInformationDependsOnQuantity { get { return true; } }

		public override void AddAdditionalOrderInformation(Order order)
		{
			// Rebuilt on each call, so repeated calls do not pile up serials from earlier calls.
			mUnavailableSerialNumbers = new List<OrderLineHardgoodSerialNumber>();

			// Only current, serial-tracked lines with serials count, and this line is excluded by
			// OrderLineId so its own serials are not flagged as taken.
			foreach (var line in order.OrderLines.Where(line => line.IsCurrent() && line.IsSerialTracked && line.HardgoodSerialNumbers.HasData() && line.OrderLineId != OrderLine.OrderLineId))
			{
				mUnavailableSerialNumbers.AddRange(line.HardgoodSerialNumbers);
			}

			base.AddAdditionalOrderInformation(order);
		}

		public override void AddTrackingInfoViewModel(ITrackingInfoViewModel viewModel)
		{
			_AddTrackingInfoViewModel(viewModel);
		}

		public override ITrackingInfoViewModel AddTrackingInfoViewModel(Inventory inventoryItem)
		{
			return base.AddTrackingInfoViewModel(inventoryItem);
		}

		public override void DeleteTrackingInformation(ITrackingInfoViewModel trackingInfoViewModel)
		{
			// Single throws unless exactly one entry has this UniqueKey; the stored entry with
			// that key is the one removed.
			var viewModel = TrackingInformationViewModels.Single(item => item.UniqueKey == trackingInfoViewModel.UniqueKey);
			TrackingInformationViewModels.Remove(viewModel);

			TrackingInfoUpdatedAction(trackingInfoViewModel, TrackingInfoUpdateType.Delete);

			Validate();
		}

		/// <summary>
		/// Searches the inventory for the serial number at the line's supplier, part and location; the
		/// loading dialog is shown and hidden only for searches started from _VerifyTrackingInformation.
		/// </summary>
		public override async Task<Result<List<Inventory>>> ExecuteTrackingInfoSearch(string barcode, ShipOrReturn shipOrReturn)
		{
			// The flag is only set while _VerifyTrackingInformation awaits this search, so other
			// callers get no loading dialog.
			if (mIsInteractiveSearch)
			{
				UserDialogs.ShowLoading("Verifying serial number...");
			}

			var result = await base.ExecuteTrackingInfoSearch(barcode, shipOrReturn);

			if (mIsInteractiveSearch)
			{
				UserDialogs.HideLoading();
			}

			if (result.Success && result.Value != null && result.Value.Any())
			{
				// Narrows the result to the first item matching the line's supplier and part that
				// is a hardgood; for example, three results whose second one matches become a list
				// of just that one. If none matches, the unfiltered result is returned.
				var filteredItem = result.Value.FirstOrDefault(
					item => item.Supplier.StringsNullTrimMatchIgnoreCase(OrderLine.Supplier) &&
				            item.Part.StringsNullTrimMatchIgnoreCase(OrderLine.Part) &&
				            item.ItemType == MobileCore.Models.Enums.ItemType.Hardgood);

				if (filteredItem != null)
				{
					result.Value = new List<Inventory> { filteredItem };
				}
			}

			return result;
		}

		public override bool IsMissingTrackingInformation(ShipOrReturn shipOrReturn)
		{
			return MissingTrackingInformationCount(shipOrReturn) > decimal.Zero;
		}

		public bool IsTooManyTrackingInformation(ShipOrReturn shipOrReturn)
		{
			// Compares against QuantityOrdered, not CalculatedQuantityOrdered; with 2 ordered and
			// 3 valid ship serials this returns true.
			return TrackingInformationViewModels.Count(vm => vm.ValidityState == TrackingInfoValidityState.IsValid && vm.ShipOrReturn == shipOrReturn) > OrderLine.QuantityOrdered;
		}

		public override bool IsTrackingInfoOptional(ShipOrReturn shipOrReturn)
		{
			return shipOrReturn == ShipOrReturn.Ship && (TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionOptionalButNotVerified || TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionOptionalAndVerified);
		}

		public override bool IsTrackingInfoRequired(ShipOrReturn shipOrReturn)
		{
			return shipOrReturn == ShipOrReturn.Ship && (TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionRequiredButNotVerified || TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionRequiredAndVerified);
		}

		public override decimal MissingTrackingInformationCount(ShipOrReturn shipOrReturn)
		{
			var missingCount = 0m;
			if (IsTrackingInfoOptional(shipOrReturn) || IsTrackingInfoRequired(shipOrReturn))
			{
				// Counts valid entries of any direction, and the difference can go negative: 2
				// ordered with 3 valid gives -1, which IsMissingTrackingInformation treats as
				// nothing missing.
				missingCount = CalculatedQuantityOrdered() - TrackingInformationViewModels.Count(vm => vm.ValidityState == TrackingInfoValidityState.IsValid);
			}

			return missingCount;
		}

		public override void Save()
		{
			base.Save();

			// The list is replaced rather than merged, so invalid or unverified entries are
			// dropped from the order line.
			OrderLine.HardgoodSerialNumbers = new List<OrderLineHardgoodSerialNumber>();

			foreach (var viewModel in TrackingInformationViewModels.Where(info => info.ValidityState == TrackingInfoValidityState.IsValid))
			{
				OrderLine.HardgoodSerialNumbers.Add(new OrderLineHardgoodSerialNumber { SerialNumber = viewModel.PrimaryIdentifier });
			}

			// Make sure missing serial numbers are correct after saving
			Validate();
		}

		public sealed override ValidationResult Validate()
		{
			var result = base.Validate();

			var isInvalid = !result.IsValid;
			// Starts as Valid and is switched to Invalid below if the base or serial checks fail.
			ValidationState = OrderLineValidationState.Valid;

			// A shortfall only fails validation when serials are required; the too-many check runs
			// only when nothing required is missing.
			var missingTrackingInfoCount = IsMissingTrackingInformation(ShipOrReturn.Ship) && IsTrackingInfoRequired(ShipOrReturn.Ship);
			if (missingTrackingInfoCount)
			{
				isInvalid = true;
				result.Message.Add("Missing required serial number(s) or serial number quantities are invalid");
			}
			else if (IsTooManyTrackingInformation(ShipOrReturn.Ship))
			{
				isInvalid = true;
				result.Message.Add("Ship tag ID count is greater than the quantity ordered");
			}
			// Records the shortfall only when serials are required, not every shortfall.
			MissingTrackingInformation = missingTrackingInfoCount;

			if (isInvalid || !result.IsValid)
			{
				result.IsValid = false;
				ValidationState = OrderLineValidationState.Invalid;
			}

			return result;
		}

		// **************************************************
		//
		// Private Instance Methods
		//
		// **************************************************

		private void _AddTrackingInfoViewModel(ITrackingInfoViewModel viewModel)
		{
			// Wire up delete action
			viewModel.DeleteAction = _DeleteTrackingInformation;
			// Scanning or entering a serial goes through local duplicate checks and then the
			// optional inventory search.
			viewModel.VerifyAction = _VerifyTrackingInformation;
			viewModel.ValidationLevel = TrackingInfoValidationLevel;

			TrackingInformationViewModels.Add(viewModel);
		}

		private ITrackingInfoViewModel _CreateTrackingInformationViewModel(string serialNumber)
		{
			return OrderLineViewModelFactory.CreateTrackingInformationViewModel(OrderLine, new TrackingInformation
			{
				PrimaryIdentifier = serialNumber.NullTrim(),
				Quantity = decimal.One,
				ShipOrReturn = ShipOrReturn.Ship
			});
		}

		private void _DeleteTrackingInformation(ITrackingInfoViewModel trackingInfoViewModel)
		{
			DialogManager.Show(new DialogQuestion
			{
				IsYesNoAlert = true,
				Title = "Delete Serial Number",
				Message = "Are you sure you want to delete Serial #: " + trackingInfoViewModel.PrimaryIdentifier + " ?",
				AcceptAction = () =>
				{
					// Removal happens only when the user accepts the yes/no question.
					DeleteTrackingInformation(trackingInfoViewModel);
				}
			});
		}

		private void _HandleInvalidSerial(ITrackingInfoViewModel viewModel, string message)
		{
			DialogManager.Show(new DialogMessage
			{
				ButtonAcceptText = "OK",
				Message = message ?? "Serial number " + viewModel.PrimaryIdentifier + " is invalid for the item",
				Title = "Serial Number Validation"
			});

			viewModel.ValidityState = TrackingInfoValidityState.Invalid;

			Validate();
		}

		private bool _IsTrackingInfoVerified(ShipOrReturn shipOrReturn)
		{
			// True only for the two ButNotVerified levels; at these levels
			// _VerifyTrackingInformation runs the inventory search.
			return shipOrReturn == ShipOrReturn.Ship &&
				   (TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionOptionalButNotVerified || TrackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionRequiredButNotVerified);
		}

		private bool _PassesLocalTrackingInfoVerification(ITrackingInfoViewModel trackingInfoViewModel)
		{
			var localVerificationPass = true;
			// Duplicates are found among this line's valid entries with trimmed, case-insensitive
			// matching; the entry is marked Invalid and stays in the list.
			if (TrackingInformationViewModels.Any(info => info.ValidityState == TrackingInfoValidityState.IsValid && info.PrimaryIdentifier.StringsNullTrimMatchIgnoreCase(trackingInfoViewModel.PrimaryIdentifier)))
			{
				localVerificationPass = false;
				DialogManager.Show(new DialogMessage
				{
					ButtonAcceptText = "OK",
					Message = "Serial number already exists on this line",
					Title = "Serial Number Validation"
				});

				trackingInfoViewModel.ValidityState = TrackingInfoValidityState.Invalid;

				Validate();
			}
			else if (mUnavailableSerialNumbers != null && mUnavailableSerialNumbers.Any(serial => serial.SerialNumber.Matches(trackingInfoViewModel.PrimaryIdentifier)))
			{
				localVerificationPass = false;
				DialogManager.Show(new DialogMessage
				{
					ButtonAcceptText = "OK",
					Message = "Serial number already exists on this order",
					Title = "Serial Number Validation"
				});

				trackingInfoViewModel.ValidityState = TrackingInfoValidityState.Invalid;

				Validate();
			}

			return localVerificationPass;
		}

		/// <summary>
		/// Invoked through VerifyAction, and the async void method reports nothing back; the
		/// outcome shows only through ValidityState, dialogs and TrackingInfoUpdatedAction.
		/// </summary>
		private async void _VerifyTrackingInformation(ITrackingInfoViewModel viewModel)
		{
			if (_PassesLocalTrackingInfoVerification(viewModel))
			{
				bool isVerified;
				if (_IsTrackingInfoVerified(viewModel.ShipOrReturn))
				{
					mIsInteractiveSearch = true;

					var result = await ExecuteTrackingInfoSearch(viewModel.PrimaryIdentifier, ShipOrReturn.Ship);
					// Cleared right after the await so later non-interactive searches show no
					// loading dialog.
					mIsInteractiveSearch = false;

					// Any returned inventory item counts as verification, including an unfiltered
					// list when no item matched the supplier and part.
					isVerified = result.Success && result.Value != null && result.Value.Any();
					if (!isVerified)
					{
						_HandleInvalidSerial(viewModel, result.Message);
					}
				}
				else
				{
					// At other validation levels a serial that passes the local checks is accepted
					// without a search.
					isVerified = true;
				}

				if (isVerified)
				{
					viewModel.ValidityState = TrackingInfoValidityState.IsValid;
					// Listeners are told of the verification before Validate refreshes the line's
					// state.
					TrackingInfoUpdatedAction(viewModel, TrackingInfoUpdateType.Verified);

					Validate();
				}
			}
		}

		// **************************************************
		//
		// Private Instance Variables
		//
		// **************************************************

		private bool mIsInteractiveSearch;
		/// <summary>
		/// Serials already used on the order's other lines; stays null until
		/// AddAdditionalOrderInformation runs.
		/// </summary>
		private List<OrderLineHardgoodSerialNumber> mUnavailableSerialNumbers;
	}
}
