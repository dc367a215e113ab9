/*
 * Lists an inventory item's stock locations so the user can choose where an order line is filled
 * from. Before the choice is written back, the chosen location is priced if it has not been priced
 * yet. Initialize builds one row per distinct location code and marks the customer's default
 * location. It preselects the row matching the item's first location, or else the default row.
 * Price and Save both run only when the action lock allows them. Save is enabled only when a
 * selection exists and it differs from the selection recorded on entry from the order line page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;

using GalaSoft.MvvmLight.Command;

using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;

using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
	public class InventoryLocationListPageViewModel : BaseListPageHelperViewModel<IInventoryLocationViewModel, ViewModelHelper>
	{
		public string Description
		{
			get { return mOrderLine.Description.NullTrim() ?? ""; }
		}

		public TimsRelayCommand PriceCommand
		{
			get
			{
				// Created once on first read; the lambda reads mPriceCommand.Name only when it
				// runs, after the field has been assigned. The lock is released whatever the
				// pricing result.
				return mPriceCommand ?? (mPriceCommand = new TimsRelayCommand(async () => {
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mPriceCommand.Name)))
					{
						await _TryPriceItem();
						ActionLockCoordinator.UnlockAction(BuildActionUri(mPriceCommand.Name));
					}
				}));
			}
		}

		public TimsRelayCommand SaveCommand
		{
			get
			{
				return mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(async () => {
					// Save releases its lock only when pricing fails; otherwise the method ends by
					// navigating back.
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name)))
					{
						await _ContinueWithLocation();
					}
				}, _CanSave));
			}
		}

		public override string SearchBarPlaceholderText
		{
			get { return "Filter locations"; }
		}

		public bool ShowLocationPrice
		{
			// Besides this property, the flag decides whether Save must price the selection before
			// continuing.
			get { return (!mOrderLine.IsWarehouseTransfer); }
		}

		public string SupplierPart
		{
			get { return (mOrderLine.Supplier.NullTrim() + " " + mOrderLine.Part.NullTrim()); }
		}

		public void Initialize(InventoryLocationListPageData data)
		{
			PageTitle = "Select Location";

			mOrderLine = data.OrderLine;
			mComponentLines = data.ComponentLines;
			mItem = mOrderLine.Item;
			mIsFromOrderLinePage = data.IsFromOrderLinePage;

			Location defaultLocation = AccountsManager.RetrieveCustomersDefaultLocation(CurrentCustomer.Instance);

			// Add the existing inventory locations from the item
			foreach (InventoryLocation inventoryLocation in mItem.Locations.Where(inventoryLocation => !ListItems.Any(vm => vm.Location.StringsNullTrimMatchIgnoreCase(inventoryLocation.Location))))
			{
				// The Where filter drops any location whose trimmed code already matches a row,
				// ignoring case, so an item listing "A1" twice yields one row.
				InventoryLocationViewModel locationViewModel = new InventoryLocationViewModel(
					inventoryLocation,
					mItem.PriceFactor,
					mItem.DecimalsInQuantity,
					StaticConfiguration.Order.CanViewCost, false);
				ListItems.Add(locationViewModel);
			}

			// Determine what should get highlighted in the list
			IInventoryLocationViewModel defaultViewModel = ListItems.Find(vm => vm.Location.StringsNullTrimMatchIgnoreCase(defaultLocation.LocationCode));
			if (defaultViewModel != null)
			{
				defaultViewModel.IsDefaultLocation = true;
			}
			// Requires the item to have at least one location. A match on the first location takes
			// precedence over the customer default.
			IInventoryLocationViewModel existingViewModel = ListItems.Find(vm => vm.Location.StringsNullTrimMatchIgnoreCase(mItem.Locations[0].Location));
			if (existingViewModel != null)
			{
				SetSelectedViewModel(existingViewModel);
			}
			else if (defaultViewModel != null)
			{
				SetSelectedViewModel(defaultViewModel);
			}

			// If it's a warehouse transfer, mark all list items as not priced
			if (mOrderLine.IsWarehouseTransfer)
			{
				foreach (IInventoryLocationViewModel vm in ListItems)
				{
					vm.HasBeenPriced = false;
				}
			}

			// Runs after the default and priced flags are set, so sorting and filtering see their
			// final values.
			FinalizeListItems();

			// Keep track of the original selection
			if (mIsFromOrderLinePage)
			{
				// When the page is opened from elsewhere, the original stays null, so any
				// selection counts as a change.
				mOriginalSelectedViewModel = SelectedViewModel;
			}
		}

		//-----------------------------------------------------------
		// Implementation (private)
		//-----------------------------------------------------------
		private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
		private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();

		protected IAccountsManager AccountsManager => mAccountsManager.Value;

		/// <summary>
		/// Leaving the page asks for confirmation only when the selection has changed.
		/// </summary>
		protected override bool ConfirmOnBack => _IsDirty();

		protected IInventoryManager InventoryManager => mInventoryManager.Value;

		private TimsRelayCommand mPriceCommand;
		private TimsRelayCommand mSaveCommand;
		private bool mIsFromOrderLinePage;
		private IInventoryLocationViewModel mOriginalSelectedViewModel;

		// From page data
		private Inventory mItem;
		private List<OrderLine> mComponentLines;
		private OrderLine mOrderLine;

		private bool _CanSave()
		{
			return ((SelectedViewModel != null) && _IsDirty());
		}

		private async Task _ContinueWithLocation()
		{
			// An unpriced location is priced first; if that fails the page stays and Save is released.
			if (ShowLocationPrice && !SelectedViewModel.HasBeenPriced && !await _TryPriceItem())
			{
				ActionLockCoordinator.UnlockAction(BuildActionUri(mSaveCommand.Name));
				return;
			}

			// The order line's existing ordered quantity is passed along, and the updated order
			// line is returned to the previous page.
			SelectedViewModel.InventoryLocation.TranslateInventoryLocationToOrderLine(mOrderLine, mOrderLine.QuantityOrdered);
			Back(mOrderLine);
		}

		private bool _IsDirty()
		{
			bool isDirty = false;

			if (mOriginalSelectedViewModel == null)
			{
				isDirty = SelectedViewModel != null;
			}
			else
			{
				// Compares location codes rather than view model instances, with an ordinal,
				// case-sensitive match. This is stricter than the trimmed, case-insensitive
				// matching used in Initialize.
				isDirty = !string.Equals(mOriginalSelectedViewModel.Location, SelectedViewModel.Location);
			}

			return isDirty;
		}

		/// <summary>
		/// With nothing selected, this returns false without showing any dialog.
		/// </summary>
		private async Task<bool> _TryPriceItem()
		{
			if (SelectedViewModel == null)
			{
				return false;
			}

			UserDialogs.ShowLoading("Pricing location...");

			Result<CustomerPrice> result = await InventoryManager.PriceOrderLine(
				mOrderLine,
				mComponentLines,
				SelectedViewModel.InventoryLocation.Location,
				CurrentCustomer.Instance.CustomerId);
			UserDialogs.HideLoading();

			if (result.Success && (result.Value != null))
			{
				// The price is stored on the selected location and the list is refinalized, so the
				// row reflects its new priced state.
				SelectedViewModel.InventoryLocation.SavePrice(result.Value);
				FinalizeListItems();
			}
			else
			{
				// A success that carries a null price is turned into a failure, so callers see
				// false.
				result.Success = false;
				DialogManager.Show(new DialogMessage
				{
					Title = "Item Not Priced",
					Message = (result.Message ?? "The item could not be priced for this location. Please try again or select another location."),
					ButtonAcceptText = "OK"
				});
			}

			return result.Success;
		}

		protected override List<IInventoryLocationViewModel> GetFilteredListItems()
		{
			// Substring match that ignores case, on the location code only.
			return ListItems.Where(item => item.Location.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
		}

		protected override void ItemSelectedAction()
		{
			// Re-evaluates _CanSave after every selection, so Save enables or disables as the
			// selection moves.
			SaveCommand.RaiseCanExecuteChanged();
		}

		protected override void SortFinalizedListItems()
		{
			// The first appearance keeps the base ordering. Later passes put the default location
			// first (the comparison is reversed, so true sorts before false), then order by code.
			// For example, default "B" with "A" and "C" gives B, A, C.
			if (IsInitialPageAppearance)
			{
				base.SortFinalizedListItems();
			}
			else
			{
				FinalizedListItems.Sort((thisObj, objToCompareTo) =>
				{
					int c = objToCompareTo.IsDefaultLocation.CompareTo(thisObj.IsDefaultLocation);
					if (c == 0)
					{
						c = string.Compare(thisObj.Location, objToCompareTo.Location, StringComparison.CurrentCulture);
					}
					return c;
				});
			}
		}
	}
}
