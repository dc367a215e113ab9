/*
 * Backs the customer contracts list page. It builds one list item per contract, either from a
 * refresh message or from the locally stored contracts, then sorts and groups the items, filters
 * them by text and opens a detail page when one is selected. Initialize has to run first, because
 * it sets the title, the refreshing check and the first load. RefreshData marks the contracts
 * refresh as in progress on the shared CurrentCustomer state and asks AccountsManager for
 * contracts. LoadRefreshedData handles the CustomerContractsRefreshedMessage that reports a
 * refresh. Selecting a price or future contract that needs pricing sets a flag, and
 * OnPageDisappearing uses that flag to start the pricing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Sqlite;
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
	public partial class ContractListPageViewModel : BaseRefreshListPageViewModel<IContractViewModel, CustomerContractsRefreshedMessage>
	{
		public ContractListPageViewModel()
		{
		}

		public override string RefreshText
		{
			get
			{
				// Builds the refresh caption from whether a refresh is running and from the last
				// refresh date recorded for customer contracts on the shared CurrentCustomer
				// state.
				return DataFormatter.FormatRefreshText(
					IsRefreshing,
					CurrentCustomer.Instance.LastRefreshDates[RefreshType.RetrieveCustomerContracts]);
			}
		}

		public override string SearchBarPlaceholderText
		{
			get
			{
				return "Filter contracts";
			}
		}

		public void Initialize()
		{
			ExecuteTapToRefresh = true;
			PageTitle = "Contracts";
			// IsRefreshing for this page reads the shared contracts refresh flag, which
			// RefreshData sets, so the page and any other user of CurrentCustomer see the same
			// state.
			CheckRefreshingProperty = () => CurrentCustomer.Instance.RefreshTypes[RefreshType.RetrieveCustomerContracts];
			// Loads from a newly created message. When its Value is null or empty,
			// _LoadRefreshedData falls back to the contracts stored for the current customer, so
			// the page shows stored data before any refresh.
			_LoadRefreshedData(new CustomerContractsRefreshedMessage());
		}

		public override void LoadRefreshedData(CustomerContractsRefreshedMessage message)
		{
			// After an authorization failure the method returns early, so the list is not reloaded
			// and RaiseRefreshProperties is not called on that path.
			if (message.IsAuthorizationFailure)
			{
				HandleAuthorizationFailure(NavigateForward);
				return;
			}

			if (message.IsSuccess)
			{
				_LoadRefreshedData(message);
			}
			else
			{
				DialogManager.Show(new DialogMessage
				{
					ButtonAcceptText = "OK",
					Message = message.Message,
					Title = "Contracts Refresh Failure"
				});
			}

			// Runs after both the success path and the failure path, so the refresh caption and
			// refreshing state update even when the refresh failed.
			RaiseRefreshProperties();
		}

		public override void OnPageDisappearing()
		{
			base.OnPageDisappearing();

			// The flag set in ItemSelectedAction is read here. It is cleared once pricing has
			// started, so each selection triggers pricing at most once.
			if (mPerfomPricingForForwardNavigation)
			{
				_PriceContract().ConfigureAwait(false);
				mPerfomPricingForForwardNavigation = false;
			}
		}

		public override void Refresh(object data)
		{
			base.Refresh(data);

			// Only a ForceRefreshData payload rebuilds the list. It rebuilds from the stored
			// contracts, not from a new server call.
			if (data is ForceRefreshData)
			{
				_LoadRefreshedData(new CustomerContractsRefreshedMessage());
			}
		}

		public override async Task RefreshData()
		{
			// The flag is set to true before the await, so a second call made while it is still
			// true does nothing instead of starting another retrieval.
			if (!CurrentCustomer.Instance.RefreshTypes[RefreshType.RetrieveCustomerContracts])
			{
				CurrentCustomer.Instance.RefreshTypes[RefreshType.RetrieveCustomerContracts] = true;
				await AccountsManager
					.RetrieveCustomerContracts(CurrentCustomer.Instance)
					.ConfigureAwait(false);
			}
		}

		protected ICustomerContractsDataAccess CustomerContractsDataAccess
		{
			get
			{
				return mCustomerContractsDataAccess.Value;
			}
		}

		protected override List<IContractViewModel> GetFilteredListItems()
		{
			// An item is kept when either its Type or its Description contains the filter text,
			// compared case-insensitively with current-culture rules.
			return ListItems
				.Where(contract =>
					contract.Type.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
					||
					contract.Description.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)
				)
				.ToList();
		}

		protected override void ItemSelectedAction()
		{
			// Ignores taps while a refresh is running, and also when the action lock for this
			// action URI refuses to run it.
			if (IsRefreshing || !ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction)), true))
			{
				return;
			}

			NavigateForward(DestinationMappings.ContractDetailsPage, SelectedViewModel);
			// Only Price and Future contracts that report NeedsToBePriced are queued for pricing.
			// The pricing starts later, when this page disappears.
			if (SelectedViewModel.ContractType == ContractType.Price ||
			    SelectedViewModel.ContractType == ContractType.Future)
			{
				if (SelectedViewModel.NeedsToBePriced)
				{
					mPerfomPricingForForwardNavigation = true;
				}
			}

			SelectedViewModel.IsSelected = false;
		}

		protected override void PostFinalizationProcessing()
		{
			string previousType = string.Empty;

			// Marks the first item of each run of equal Types, compared case-insensitively. This
			// relies on FinalizedListItems already being in order; if the same Type appears in two
			// separate runs, it gets two group headers.
			foreach (var model in FinalizedListItems)
			{
				model.IsFirstInGrouping = false;

				if (string.IsNullOrEmpty(previousType) ||
				    !string.Equals(previousType, model.Type, StringComparison.CurrentCultureIgnoreCase))
				{
					previousType = model.Type;
					model.IsFirstInGrouping = true;
				}
			}

			base.PostFinalizationProcessing();
		}

		protected override void SortFinalizedListItems()
		{
			// Contracts with a Hierarchy value come first, because true sorts after false and this
			// is descending. They are then ordered by Hierarchy and then by StartDate. Contracts
			// with a null Hierarchy, such as noun code contracts, end up last, ordered by
			// StartDate.
			FinalizedListItems = FinalizedListItems
				.OrderByDescending(contract => contract.Hierarchy.HasValue)
				.ThenBy(contract => contract.Hierarchy)
				.ThenBy(contract => contract.StartDate)
				.ToList();
		}

		protected IAccountsManager AccountsManager
		{
			get
			{
				return mAccountsManager.Value;
			}
		}

		protected IInventoryManager InventoryManager
		{
			get
			{
				return mInventoryManager.Value;
			}
		}

		private void _LoadRefreshedData(CustomerContractsRefreshedMessage refreshedMessage)
		{
			// Clears the list first, so every load fully replaces the previous contents instead of
			// adding to them.
			ListItems.Clear();

			// Only the first element of the message Value is used. An empty or null Value means
			// the contracts stored for the current customer are read instead.
			var customerContracts = refreshedMessage.Value != null && refreshedMessage.Value.Any() ?
				refreshedMessage.Value.First() :
				CustomerContractsDataAccess.Select(CurrentCustomer.Instance.CustomerId);

			// If nothing is found in the message or in storage, the list stays empty and is still
			// finalized.
			if (customerContracts != null)
			{
				if (customerContracts.BulkCodeContracts != null && customerContracts.BulkCodeContracts.Any())
				{
					// Each category is added in its own loop because ContractViewModelFactory
					// picks its overload from the element's static type. The order of addition
					// here does not matter, since SortFinalizedListItems reorders the list.
					foreach (var contract in customerContracts.BulkCodeContracts)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}

				if (customerContracts.CylinderRentalContracts != null && customerContracts.CylinderRentalContracts.Any())
				{
					foreach (var contract in customerContracts.CylinderRentalContracts)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}

				if (customerContracts.DeliveryChargeContracts != null && customerContracts.DeliveryChargeContracts.Any())
				{
					foreach (var contract in customerContracts.DeliveryChargeContracts)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}

				if (customerContracts.DiscountContracts != null && customerContracts.DiscountContracts.Any())
				{
					foreach (var contract in customerContracts.DiscountContracts)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}

				if (customerContracts.FamilyCodeContracts != null && customerContracts.FamilyCodeContracts.Any())
				{
					foreach (var contract in customerContracts.FamilyCodeContracts)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}

				if (customerContracts.GuaranteedQuantities != null && customerContracts.GuaranteedQuantities.Any())
				{
					foreach (var contract in customerContracts.GuaranteedQuantities)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}

				if (customerContracts.NounCodeContracts != null && customerContracts.NounCodeContracts.Any())
				{
					foreach (var contract in customerContracts.NounCodeContracts)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}

				if (customerContracts.PriceContracts != null && customerContracts.PriceContracts.Any())
				{
					foreach (var contract in customerContracts.PriceContracts)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}

				if (customerContracts.ProductCategoryContracts != null && customerContracts.ProductCategoryContracts.Any())
				{
					foreach (var contract in customerContracts.ProductCategoryContracts)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}

				if (customerContracts.RebateContracts != null && customerContracts.RebateContracts.Any())
				{
					foreach (var contract in customerContracts.RebateContracts)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}

				if (customerContracts.TaxCodeContracts != null && customerContracts.TaxCodeContracts.Any())
				{
					foreach (var contract in customerContracts.TaxCodeContracts)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}

				if (customerContracts.UomConverts != null && customerContracts.UomConverts.Any())
				{
					foreach (var contract in customerContracts.UomConverts)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}

				if (customerContracts.VolumeContracts != null && customerContracts.VolumeContracts.Any())
				{
					foreach (var contract in customerContracts.VolumeContracts)
					{
						ListItems.Add(ContractViewModelFactory.CreateContractViewModel(contract));
					}
				}
			}

			// Runs even when no contracts were found, so the finalized list and its derived state
			// always match the cleared or rebuilt ListItems.
			FinalizeListItems();
		}

		/// <summary>
		/// Prices the opened contract's item at its location for a quantity of one; the manager
		/// stores the price and tells the detail page.
		/// </summary>
		private async Task _PriceContract()
		{
			// Selections that are not a PriceContractViewModel do nothing here. For a
			// PriceContractViewModel, a single criterion is sent that combines the contract's
			// location, part and supplier with a quantity of 1.
			if (SelectedViewModel is PriceContractViewModel contractViewModel)
			{
				PriceContract contract = contractViewModel.Contract;
				await AccountsManager.PriceContract(new PriceRequest
				{
					CustomerId = CurrentCustomer.Instance.CustomerId,
					Criterias = new List<PriceCriteria> { new PriceCriteria { Location = contract.Location, Part = contract.Part, Supplier = contract.Supplier, Quantity = 1 } }
				}, contract.PriceContractId, CurrentCustomer.Instance.CustomerId).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Dependencies are wrapped in LazyDependency and read through the protected properties
		/// above, so they are fetched through their Value only when first used.
		/// </summary>
		private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
		private readonly LazyDependency<ICustomerContractsDataAccess> mCustomerContractsDataAccess = new LazyDependency<ICustomerContractsDataAccess>();
		private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
		/// <summary>
		/// Set by ItemSelectedAction and cleared by OnPageDisappearing once pricing has started for
		/// the selected contract.
		/// </summary>
		private bool mPerfomPricingForForwardNavigation;
	}
}
