/*
 * Drives a truck load or unload page over a list of truck inventory rows, where each row is either
 * a stock item or an order. The mode (`FilterHardgoodsType`, `LoadHardgoodsByOrder`),
 * `ShowAllItems`, the search text and `AdditionalItemsFilter` decide which rows show. The
 * overridden list hooks (`GetListItems`, `GetFilteredListItems`, the two count methods and
 * `PostFinalizationProcessing`) feed that selection to the base list class. Every command first
 * takes an `ActionLockCoordinator` lock keyed by its own name, so a repeated tap is ignored.
 * `CurrentTruck.Instance` must be set while the page is live; `BuildTruckLoadRequest` turns the
 * rows into the request that a subclass's `Save` sends, and `Back` releases the truck lock and
 * clears the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Connectivity;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Order;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.Models;
using Newtonsoft.Json;

namespace IxreVio.Tims.ViewModels
{
	public abstract class TruckLoadUnloadBasePageViewModel : BaseListPageHelperViewModel<ITruckInventoryViewModel, ViewModelHelper>, ITruckLoadUnloadPageViewModel
	{
		// Singleton Dependencies
		private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
		private readonly LazyDependency<IConnectivity> mConnectivity = new LazyDependency<IConnectivity>();
		private readonly LazyDependency<ILocationManager> mLocationManager = new LazyDependency<ILocationManager>();
		private readonly LazyDependency<IReferenceDataManager> mReferenceDataManager = new LazyDependency<IReferenceDataManager>();
		private readonly LazyDependency<ITrucksManager> mTrucksManager = new LazyDependency<ITrucksManager>();

		protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;
		protected override string ConfirmBackMessage => $"Cancel truck {(IsTruckLoad ? "load" : "unload")}?";
		protected IConnectivity Connectivity => mConnectivity.Value;
		protected ILocationManager LocationManager => mLocationManager.Value;
		protected IReferenceDataManager ReferenceDataManager => mReferenceDataManager.Value;
		protected ITrucksManager TrucksManager => mTrucksManager.Value;

		/// <summary>
		/// Defaults to accepting every row. It limits which rows go to the add-item search, which
		/// non-order rows are counted, and which non-order rows survive
		/// `PostFinalizationProcessing`; orders are exempt only in that last step.
		/// </summary>
		public Func<ITruckInventoryViewModel, bool> AdditionalItemsFilter { get; set; }

		private TimsRelayCommand mAddItemCommand;
		/// <summary>
		/// Hands the search page the inventory of every row passing `AdditionalItemsFilter`, orders
		/// included if the filter lets them through.
		/// </summary>
		public TimsRelayCommand AddItemCommand => mAddItemCommand ?? (mAddItemCommand = new TimsRelayCommand(() =>
		{
			if (!ActionLockCoordinator.CanActionExecute(
				this.BuildActionUri(mAddItemCommand.Name), true))
				return;

			NavigateForward(DestinationMappings.TruckLoadInventorySearchPage,
				ListItems.Where(vm => AdditionalItemsFilter(vm))
					.Select(vm => vm.InventoryItem)
					.ToList());
		}));
		
		private TimsRelayCommand<object> mChangeModeCommand;
		/// <summary>
		/// The command parameter is cast straight to `TruckLoadUnloadHardgoodsType`, so anything
		/// else throws. The property notifications and list rebuild are queued to the main thread
		/// after the mode is stored.
		/// </summary>
		public TimsRelayCommand<object> ChangeModeCommand => mChangeModeCommand ?? (mChangeModeCommand = new TimsRelayCommand<object>(newMode =>
		{
			if (!ActionLockCoordinator.CanActionExecute(
				this.BuildActionUri(mChangeModeCommand.Name), true))
				return;

			FilterHardgoodsType = (TruckLoadUnloadHardgoodsType) newMode;

			ThreadCoordinator.BeginInvokeOnMainThread(() =>
			{
				RaisePropertyChanged(() => FilterType);
				RaisePropertyChanged(() => FilterHardgoodsType);
				RaisePropertyChanged(() => SearchBarPlaceholderText);
				FinalizeListItems();
			});

			ActionLockCoordinator.UnlockActionWithDelay(this.BuildActionUri(mChangeModeCommand.Name));
		}));
		
		private bool mIsFilterTypeVisible;
		public TruckLoadUnloadHardgoodsType FilterHardgoodsType { get; set; }
		/// <summary>
		/// Example for a load with `ShowAllItems` false in item mode: the text is "Short Loaded".
		/// In order mode it reads "Orders Not Loaded", and with `ShowAllItems` true it is always
		/// "All".
		/// </summary>
		public string FilterType => ShowAllItems ? "All" : FilterHardgoodsType != TruckLoadUnloadHardgoodsType.ByOrder ? _BuildShortLoadedUnloadedFilterText() : "Orders Not Loaded";
		public bool IsFilterTypeVisible
		{
			get => mIsFilterTypeVisible;
			set => Set(ref mIsFilterTypeVisible, value);
		}
		public bool LoadHardgoodsByOrder { get; set; }
		public virtual string LoadType => CurrentTruck.Instance.TruckLoadUnloadType.ToDescription();
		public override string ResultCountText
		{
			get
			{
				var text = base.ResultCountText;
				// Reading the count text also hides the filter control when there are no results,
				// which in turn makes `RightNavBarIconCommand` do nothing.
				IsFilterTypeVisible = text != "No results";
				return text;
			}
		}
		private TimsRelayCommand mRightNavBarIconCommand;
		public TimsRelayCommand RightNavBarIconCommand => mRightNavBarIconCommand ?? (mRightNavBarIconCommand = new TimsRelayCommand(() =>
		{
			if (!IsFilterTypeVisible || !ActionLockCoordinator.CanActionExecute(
				this.BuildActionUri(mRightNavBarIconCommand.Name), true))
				return;

			// Prompt 0 ("All") sets `ShowAllItems`; the other prompt clears it, so only rows not
			// yet fully loaded or unloaded remain after the rebuild.
			DialogManager.Show(new DialogActionSheet
			{
				Title = "Filter",
				Prompts = new List<string> { "All", FilterHardgoodsType == TruckLoadUnloadHardgoodsType.ByOrder ? "Orders Not Loaded" : _BuildShortLoadedUnloadedFilterText() },
				SelectedAction = selectedAction => ThreadCoordinator.BeginInvokeOnMainThread(() =>
				{
					ShowAllItems = selectedAction == 0;
					FinalizeListItems();
				})
			});

			ActionLockCoordinator.UnlockActionWithDelay(this.BuildActionUri(mRightNavBarIconCommand.Name));
		}));

		public TimsRelayCommand SaveCommand => mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(() =>
		{
			if (!ActionLockCoordinator.CanActionExecute(
				this.BuildActionUri(mSaveCommand.Name), true))
				return;

			var message = $"Save truck {(IsTruckLoad ? "load" : "unload")}?";

			var validationMessages = new List<string>();
			// Stock rows and orders are checked separately, so the user sees which kind is
			// incomplete.
			if (ListItems.Any(vm => !vm.IsOrder && !vm.IsFullyLoadedUnloaded))
				validationMessages.Add($"Items exist without enough quantity {(IsTruckLoad ? "loaded" : "unloaded")}");
			if (ListItems.Any(vm => vm.IsOrder && !vm.IsFullyLoadedUnloaded))
				validationMessages.Add($"Orders exist that have not been marked as {(IsTruckLoad ? "loaded" : "unloaded")}");
			// With both warnings, the second is lowercased so that the joined text reads as one
			// sentence. Example for a load: "Items exist without enough quantity loaded" joined
			// with "orders exist that have not been marked as loaded", then ". Save truck load?".
			if (validationMessages.Count == 2)
				validationMessages[1] = validationMessages[1].ToLower() ?? "";

			if (validationMessages.Count > 0)
				message = $"{validationMessages.CommaJoin()}. Save truck {(IsTruckLoad ? "load" : "unload")}?";

			DialogManager.Show(new DialogQuestion
			{
				IsYesNoAlert = true,
				Message = message,
				Title = "Save",
				AcceptAction = async () =>
				{
					// Saving needs the network. When offline, an alert is shown and the lock is
					// released so the user can retry; declining releases it too.
					if (Connectivity.IsConnected)
						await Save();
					else
					{
						SendOkAlertMessage(IsTruckLoad ? "Truck Load" : "Truck Unload", "Unable to connect to the network. Please connect to a wireless network and try again.");
						ActionLockCoordinator.UnlockAction(this.BuildActionUri(mSaveCommand.Name));
					}
				}
				,
				DeclineAction = () => ActionLockCoordinator.UnlockAction(this.BuildActionUri(mSaveCommand.Name))
			});

			ActionLockCoordinator.UnlockActionWithDelay(this.BuildActionUri(mSaveCommand.Name));
		}));
		
		/// <summary>
		/// Called only after the user confirms and a connection is present.
		/// </summary>
		public abstract System.Threading.Tasks.Task<bool> Save();

		private TimsRelayCommand mScanCommand;
		public TimsRelayCommand ScanCommand => mScanCommand ?? (mScanCommand = new TimsRelayCommand(() =>
		{
			if (!ActionLockCoordinator.CanActionExecute(
				this.BuildActionUri(mScanCommand.Name), true))
				return;

			// Sends copies of the stock rows that already have a quantity above zero, so the scan
			// page does not edit the listed items directly.
			NavigateForward(DestinationMappings.TruckLoadUnloadScanPage,
				ListItems.Where(viewModel => !viewModel.IsOrder && viewModel.GetQuantityLoadedUnloaded() > 0)
					.Select(viewModel => viewModel.InventoryItem.Copy())
					.ToList());
		}));

		public override string SearchBarPlaceholderText => FilterHardgoodsType != TruckLoadUnloadHardgoodsType.ByOrder ? "Filter items" : "Filter orders and items";
		public bool ShowAllItems { get; set; }
		public string TotalLoadedQuantity
		{
			get
			{
				// Sums the finalized rows' loaded or unloaded quantities. Example: rows at 2 and 3
				// on a load give "Loaded: 5"; an empty list gives "Loaded: 0".
				var total = FinalizedItemList.HasData()
					? FinalizedItemList.Sum(item => Convert.ToInt32(item.GetQuantityLoadedUnloaded()))
					: 0;
				return $"{(IsTruckLoad ? "Loaded" : "Unloaded")}: {total}";
			}
		}

		/// <summary>
		/// Combines the three `mItemTypeFilters` slots with OR, so an item passes if any slot
		/// accepts it.
		/// </summary>
		protected Func<Inventory, bool> mItemTypeFilter;
		protected Func<Inventory, bool>[] mItemTypeFilters;

		private string _BuildShortLoadedUnloadedFilterText()
		{
			return $"Short {(IsTruckLoad ? "Loaded" : "Unloaded")}";
		}

		/// <summary>
		/// A row matches when its own supplier, part or description passes the standard clause. An
		/// order also matches when any of its lines passes, or when its `SupplierPart` contains the
		/// text; that last check is a case-sensitive ordinal `Contains`.
		/// </summary>
		private Func<ITruckInventoryViewModel, bool> _FilterClause(string filterText)
		{
			return item => CoreListViewFilterer.StandardItemFilterClause(item.Supplier, item.Part, item.Description, filterText) ||
				(item.IsOrder && item.OrderLines.HasData() && item.OrderLines.Any(line => CoreListViewFilterer.StandardItemFilterClause(line.Supplier, line.Part, line.Description, filterText))) ||
				(item.IsOrder && item.SupplierPart.Contains(filterText));
		}

		/// <summary>
		/// Order rows are listed only when by-order loading is enabled and the mode is `ByOrder`;
		/// every other case lists stock rows. With `ShowAllItems` off, rows already fully loaded or
		/// unloaded are dropped.
		/// </summary>
		private IEnumerable<ITruckInventoryViewModel> _GetListItems()
		{
			return LoadHardgoodsByOrder && FilterHardgoodsType == TruckLoadUnloadHardgoodsType.ByOrder
				? ListItems.Where(item => item.IsOrder && (ShowAllItems || !item.IsFullyLoadedUnloaded))
				: ListItems.Where(item => !item.IsOrder && (ShowAllItems || !item.IsFullyLoadedUnloaded));
		}

		/// <summary>
		/// The page starts in item mode showing all rows, with every item kind accepted and an
		/// empty list.
		/// </summary>
		protected TruckLoadUnloadBasePageViewModel()
		{
			ShowMenuIcon = true;

            ConfirmOnBack = true;

			ShowAllItems = true;

			// One slot per kind the truck carries at its own location (gas, hardgood, rental);
			// mItemTypeFilter ORs all three, so each slot must stay non-null.
			mItemTypeFilters = new Func<Inventory, bool>[]
			{
				item => item.ItemType == ItemType.Gas,
				item => item.ItemType == ItemType.Hardgood || item.ItemType == ItemType.Consignment,
				item => item.ItemType == ItemType.Rental
			};
			FilterHardgoodsType = TruckLoadUnloadHardgoodsType.ByItem;
			mItemTypeFilter = item => mItemTypeFilters[0](item) || mItemTypeFilters[1](item) || mItemTypeFilters[2](item);
			AdditionalItemsFilter = item => true;

			ListItems = new List<ITruckInventoryViewModel>();
		}

		/// <summary>
		/// The truck id is read for the unlock before `CurrentTruck.Instance` is cleared. The
		/// loading indicator stays up until the unlock call completes, and only then does
		/// navigation go back.
		/// </summary>
		protected override async void Back(object data = null)
		{
			UserDialogs.ShowLoading("Unlocking truck...");

			await ReferenceDataManager.UnlockResource(ResourceLock.ToTruckUnlock(CurrentTruck.Instance.TruckId.ToString()));
			CurrentTruck.Instance = null;

			UserDialogs.HideLoading();

			base.Back(data);
		}

		protected TruckLoadUnloadRequest BuildTruckLoadRequest()
		{
			// A full load or full unload is flagged only for a `New` load/unload type. For
			// example, a load of a `New` truck sets `IsFullLoad` and leaves `IsFullUnload` false.
			var truckLoadUnloadRequest = new TruckLoadUnloadRequest
			{
				TruckId = CurrentTruck.Instance.TruckId,
				IsFullLoad = IsTruckLoad && CurrentTruck.Instance.TruckLoadUnloadType == TruckLoadUnloadType.New,
				IsFullUnload = !IsTruckLoad && CurrentTruck.Instance.TruckLoadUnloadType == TruckLoadUnloadType.New,
				UserInitials = ViewModelHelper.LocalSettings.Initials
			};

			var cylinderIds = new List<Guid>();

			truckLoadUnloadRequest.CylinderIds = cylinderIds.ToList();
			if (cylinderIds.Any())
			{
				var locationResult = ApplicationDataAccess.SelectLocationResult();
				if (locationResult?.Success == true && locationResult.Position != null)
				{
					truckLoadUnloadRequest.Latitude = (decimal)locationResult.Position.Latitude;
					truckLoadUnloadRequest.Longitude = (decimal)locationResult.Position.Longitude;
				}
			}

			truckLoadUnloadRequest.Inventory = new List<TruckLoadInventoryItem>();
			// Each stock row is sent with its loaded or unloaded quantity at its truck inventory
			// location; orders go only when marked fully loaded or unloaded, one entry per order
			// line, each carrying its full ordered quantity.
			foreach (var viewModel in ListItems.Where(viewModel => !viewModel.IsOrder))
				truckLoadUnloadRequest.Inventory.Add(new TruckLoadInventoryItem
				{
					InventoryLocationId = viewModel.InventoryItem.Locations.First().InventoryLocationId,
					Quantity = viewModel.GetQuantityLoadedUnloaded()
				});
			foreach (var viewModel in ListItems.Where(viewModel => viewModel.IsOrder && viewModel.IsFullyLoadedUnloaded))
				foreach (var line in viewModel.OrderLines)
					truckLoadUnloadRequest.Inventory.Add(new TruckLoadInventoryItem
					{
						OrderLineId = line.OrderLineId,
						Quantity = line.QuantityOrdered
					});

			return truckLoadUnloadRequest;
		}


		/// <summary>
		/// Applies the search text on top of the mode and `ShowAllItems` subset from
		/// `_GetListItems`.
		/// </summary>
		protected override List<ITruckInventoryViewModel> GetFilteredListItems()
		{
			return _GetListItems().Where(_FilterClause(FilterText)).ToList();
		}

		/// <summary>
		/// Counts the same row kind as `_GetListItems`, but without the `ShowAllItems` condition.
		/// In item mode only rows passing `AdditionalItemsFilter` are counted.
		/// </summary>
		protected override int GetFinalizedListItemsCount()
		{
			return LoadHardgoodsByOrder && FilterHardgoodsType == TruckLoadUnloadHardgoodsType.ByOrder 
				? FinalizedListItems.Count(vm => vm.IsOrder) 
				: FinalizedListItems.Count(vm => !vm.IsOrder && AdditionalItemsFilter(vm));
		}

		protected override List<ITruckInventoryViewModel> GetListItems()
		{
			return _GetListItems().ToList();
		}

		/// <summary>
		/// Same rule as `GetFinalizedListItemsCount`, applied to the whole unfiltered `ListItems`.
		/// </summary>
		protected override int GetListItemsCount()
		{
			return LoadHardgoodsByOrder && FilterHardgoodsType == TruckLoadUnloadHardgoodsType.ByOrder 
				? ListItems.Count(vm => vm.IsOrder) 
				: ListItems.Count(vm => !vm.IsOrder && AdditionalItemsFilter(vm));
		}

		/// <summary>
		/// A stock row opens the load or unload item page with the row and `false`. Tapping an
		/// order instead toggles its fully loaded/unloaded flag in place and clears the selection;
		/// the list is not rebuilt here.
		/// </summary>
		protected override void ItemSelectedAction()
		{
			if (!SelectedViewModel.IsOrder)
			{
				NavigateForward(IsTruckLoad ? DestinationMappings.TruckLoadInventoryItemPage : DestinationMappings.TruckUnloadInventoryItemPage,
					new Tuple<ITruckInventoryViewModel, bool>(SelectedViewModel, false));
				SelectedViewModel.IsSelected = false;
			}
			else
			{
				SelectedViewModel.IsFullyLoadedUnloaded = !SelectedViewModel.IsFullyLoadedUnloaded;
				SelectedViewModel.IsSelected = false;
				SelectedViewModel = null;
			}
		}

		protected override void PostFinalizationProcessing()
		{
			// Drops non-order rows rejected by `AdditionalItemsFilter` before the base processing
			// runs, so counts and totals use the trimmed list.
			FinalizedListItems = FinalizedListItems.Where(item => item.IsOrder || AdditionalItemsFilter(item)).ToList();

			base.PostFinalizationProcessing();

			ThreadCoordinator.BeginInvokeOnMainThread(() =>
			{
				RaisePropertyChanged(() => FilterType);
				RaisePropertyChanged(() => TotalLoadedQuantity);
			});
		}

		/// <summary>
		/// Formats the supplier and part with `DataFormatter` and returns the first row whose
		/// `SupplierPart` matches; `List.Find` returns null when none does.
		/// </summary>
		protected ITruckInventoryViewModel TryGetExistingViewModel(string supplier, string part)
		{
			return ListItems.Find(
				viewModel => viewModel.SupplierPart.Matches(
					DataFormatter.FormatSupplierPart(supplier, part)));
		}

		private TimsRelayCommand mSaveCommand;

		/// <summary>
		/// Decides all load/unload wording, which item page opens, and the full-load versus
		/// full-unload flags in the request.
		/// </summary>
		public abstract bool IsTruckLoad { get; }
	}
}
