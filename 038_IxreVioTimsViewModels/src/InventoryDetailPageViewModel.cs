/*
 * Shows one inventory item's stock locations, flags a default location and prices the selected
 * locations for the current customer. Initialize builds a customer view model only when
 * CurrentCustomer.Instance is set, then _LoadData creates the item view model and one row per
 * location. PriceCommand sends one criterion per selected row to the inventory manager, and
 * _HandlePriceTimsInventoryResult writes the returned prices back onto matching rows and refreshes
 * the list. The customer-based properties check CurrentCustomer.Instance before reading
 * mCustomerViewModel.
 */
using System.Linq;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
	public class InventoryDetailPageViewModel : BaseListPageHelperViewModel<IInventoryLocationViewModel, ViewModelHelper>
	{
		private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
		private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();

		private TimsRelayCommand mPriceCommand;
		private bool mShowDetails;
		private TimsRelayCommand mShowHideDetailsCommand;
		private ICustomerViewModel mCustomerViewModel;
		
		/// <summary>
		/// Becomes true once any row reports HasBeenPriced, and is raised explicitly after prices
		/// are applied.
		/// </summary>
		public bool AtLeastOneLocationPriced => ListItems.Any(location => location.HasBeenPriced);
		
		public bool CanUseButtonGroup => _CanPrice();
		
		public string CustomerCode => CurrentCustomer.Instance == null ? string.Empty : mCustomerViewModel.CustomerCode;

		public string CustomerName => CurrentCustomer.Instance == null ? string.Empty : mCustomerViewModel.FormattedNameUpper;

		public string GenericInformation => $"{CustomerCode} - {CustomerName}";

		public IInventoryViewModel InventoryViewModel { get; set; }

		protected IInventoryManager InventoryManager => mInventoryManager.Value;

		public bool IsCustomerPriced => CurrentCustomer.Instance != null;

		protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;

		/// <summary>
		/// Created on first access and cached, so mPriceCommand.Name gives the same action-lock key
		/// when locking and unlocking.
		/// </summary>
		public TimsRelayCommand PriceCommand => mPriceCommand ?? (mPriceCommand = new TimsRelayCommand(async () =>
		{
			// With nothing selected, a dialog is shown and the method returns before the action
			// lock is taken.
			if (!ListItems.Any(location => location.IsSelected))
			{
				DialogManager.Show(new DialogMessage
				{
					Title = "Select Location",
					Message = "Please select at least one location to price.",
					ButtonAcceptText = "OK"
				});
				return;
			}

			// The lock keyed by the command name is released only after the result has been
			// handled.
			if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mPriceCommand.Name)))
			{
				UserDialogs.ShowLoading("Pricing locations...");
				var priceRequest = new PriceRequest
				{
					CustomerId = mCustomerViewModel.Customer.CustomerId,
					Criterias = new System.Collections.Generic.List<PriceCriteria>()
				};

				// Every selected row adds one criterion with quantity 1 for the same part and
				// supplier, so three selected rows give three criteria.
				foreach (var selectedLocation in ListItems.Where(location => location.IsSelected))
				{
					priceRequest.Criterias.Add(new PriceCriteria
					{
						Location = selectedLocation.Location,
						Part = InventoryViewModel.PartNumber,
						Supplier = InventoryViewModel.Supplier,
						Quantity = 1
					});
				}

				var result = await InventoryManager.PriceTimsInventory(priceRequest);
				UserDialogs.HideLoading();
				_HandlePriceTimsInventoryResult(result);
				ActionLockCoordinator.UnlockAction(BuildActionUri(mPriceCommand.Name));
			}
		}));
		
		public override string SearchBarPlaceholderText => "Filter item locations";

		public bool ShowDetails
		{
			get => mShowDetails;
			set => Set(nameof(ShowDetails), ref mShowDetails, value);
		}

		public TimsRelayCommand ShowHideDetailsCommand => mShowHideDetailsCommand ?? (mShowHideDetailsCommand = new TimsRelayCommand(() => ShowDetails = !ShowDetails));

		public void Initialize(InventoryDetailPageModel inventoryDetailPageModel)
		{
			PageTitle = "Inventory Detail";

			// Gives InventoryViewModel an empty inventory until _LoadData replaces it with the
			// page model's item.
			InventoryViewModel = new InventoryViewModel(new Inventory(), false);

			if (CurrentCustomer.Instance != null)
			{
				mCustomerViewModel = new CustomerViewModel(CurrentCustomer.Instance);
			}

			_LoadData(inventoryDetailPageModel);
		}

		private bool _CanPrice()
		{
			return CurrentCustomer.Instance != null;
		}

		private void _HandlePriceTimsInventoryResult(Result<PriceResponse> result)
		{
			// When TryHandleAuthorizationFailure returns true, the error was dealt with there and
			// none of the handling below runs.
			if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward)) 
			{
				if (!result.Success)
				{
					DialogManager.Show(new DialogMessage
					{
						ButtonAcceptText = "OK",
						Title = "Location Price Failed",
						Message = $"Location pricing failed with error: {result.Message}."
					});
					return;
				}

				// Prices come nested per customer entry, and entries with null Prices are skipped.
				// Each price goes to the first row whose location satisfies
				// StringsNullTrimMatchIgnoreCase, and prices for locations not in the list are
				// dropped.
				if (result.Value?.Prices != null)
				{
					// Each location priced shows its customer price.
					foreach (var price in result.Value.Prices.Where(customerPrice => customerPrice.Prices != null).SelectMany(customerPrice => customerPrice.Prices))
						ListItems.FirstOrDefault(location => location.Location.StringsNullTrimMatchIgnoreCase(price.Location))?.SetCustomerPriceCost(price.UnitPrice, price.UnitCost);
					RaisePropertyChanged(() => AtLeastOneLocationPriced);
					FinalizeListItems();
				}
			}
		}

		protected override System.Collections.Generic.List<IInventoryLocationViewModel> GetFilteredListItems()
		{
			// A row is kept when FilterText occurs in its location code or its formatted
			// description, ignoring case under the current culture.
			return ListItems.Where(item => item.Location.Contains(FilterText, System.StringComparison.CurrentCultureIgnoreCase) ||
				item.FormattedLocationDescription.Contains(FilterText, System.StringComparison.CurrentCultureIgnoreCase))
				.ToList();
		}

		private void _LoadData(InventoryDetailPageModel detailPageModel)
		{
			var inventoryItem = detailPageModel.InventoryItem;

			//first make our inventory view model
			InventoryViewModel = new InventoryViewModel(inventoryItem, StaticConfiguration.Order.CanViewCost);

			// Read once before the loop so that each row can be compared against it.
			var defaultLocation = LocationDataAccess.SelectDefaultLocation();
			if (inventoryItem.Locations.HasData())
			{
				// Only the item's first location is looked up, to build the "code | description"
				// header. If the lookup returns null, the header location is left unset.
				var firstLocation = LocationDataAccess.Select(inventoryItem.Locations.First().Location.NullTrim());
				if (firstLocation != null)
				{
					InventoryViewModel.Location = $"{firstLocation.LocationCode} | {firstLocation.Description}";
				}
			}

			IInventoryLocationViewModel defaultInventoryLocationViewModel = null;

			// Make our location view model
			ListItems.Clear();
			foreach (var inventoryLocation in inventoryItem.Locations)
			{
				var inventoryLocationViewModel = new InventoryLocationViewModel(inventoryLocation, (decimal)inventoryItem.PriceFactor, inventoryItem.DecimalsInQuantity, 
					StaticConfiguration.Order.CanViewCost, true);
				// If several rows match the default location, the last one assigned wins.
				if (defaultLocation != null && 
					defaultLocation.LocationCode.StringsNullTrimMatchIgnoreCase(inventoryLocationViewModel.Location))
				{
					defaultInventoryLocationViewModel = inventoryLocationViewModel;
				}
				ListItems.Add(inventoryLocationViewModel);
			}

			// possibly override default location based on customer branch
			var customer = CurrentCustomer.Instance;
			if (customer != null && StaticConfiguration.Order.DoUseCustomerBranchAsLocation
				&& !string.IsNullOrEmpty(customer.BranchCode))
			{
				// Leading zeros are stripped before comparing, so branch "007" is matched against
				// location "7".
				var branchAsLocation = customer.BranchCode.TrimStart(new char[]{'0'});
				var locationMatchingBranch =
					ListItems.FirstOrDefault(vm => vm.Location.StringsNullTrimMatchIgnoreCase(branchAsLocation));
				// A branch match replaces the default-location match. With no match, the earlier
				// default stays.
				if (locationMatchingBranch != null)
				{
					defaultInventoryLocationViewModel = locationMatchingBranch;
				}
			}
			
			// At most one row ends up flagged as the default.
			if (defaultInventoryLocationViewModel != null)
			{
				defaultInventoryLocationViewModel.IsDefaultLocation = true;
			}
			
			FinalizeListItems();
		}
	}
}
