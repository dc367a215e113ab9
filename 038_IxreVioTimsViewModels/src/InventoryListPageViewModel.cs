/*
 * Searches inventory at a single location and lists the matching items. Choosing an item passes
 * its Inventory to Back. Initialize only stores the location, the tag-id and quantity-control
 * requirements and a saved filter text, and SetFilterText applies that saved text later. Search
 * validates results with CylinderValidationEngine, then keeps only gas items that meet the stored
 * requirements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.BusinesLogic;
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
	public class InventoryListPageViewModel : BaseListPageHelperViewModel<MatchingInventoryViewModel, ViewModelHelper>
	{
		private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
		private bool mRequireQuantityControlledItems;
		private bool mRequireTagIdItems;
		private const string INVENTORY_SEARCH_TITLE = "Inventory Search";
		private string mLocation;
		private string mSavedFilterText;

		protected IInventoryManager InventoryManager => mInventoryManager.Value;

		public bool IsUsingCameraAsScanner => ViewModelHelper.IsUsingCameraAsScanner;

		public override string SearchBarPlaceholderText => "Filter and search inventory";

		public void Initialize(LocationModel model)
		{
			PageTitle = "Inventory";
			mLocation = model.Location;
			mRequireTagIdItems = model.RequireTagIdItems;
			mRequireQuantityControlledItems = model.RequireQuantityControlledItem;
			mSavedFilterText = model.FilterText;
		}

		protected override List<MatchingInventoryViewModel> GetFilteredListItems()
		{
			return ListItems.Where(item => CoreListViewFilterer.StandardItemFilterClause(item.Inventory.Supplier,
				item.Inventory.Part, item.FullDescription, FilterText)).ToList();
		}

		protected override void ItemSelectedAction()
		{
			if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
			{
				Back(SelectedViewModel.Inventory);
			}
		}
		
		public override async Task Search()
		{
			// Queries shorter than the minimum inventory search length show a dialog and never
			// reach the manager.
			if (FilterText.Length < CoreConstants.AllowedSearchLength(SearchType.Inventory))
			{
				DialogManager.Show(DialogMessageBuilder.BuildSearchQueryTooShortMessage(SearchType.Inventory));
				return;
			}

			// The search task starts before the loading indicator and the list clear, and is
			// awaited afterwards. The request carries only the stored location and the filter
			// text.
			var value = InventoryManager.SearchInventoryLocations(
				new Inventory
				{
					Locations = new List<InventoryLocation> { new InventoryLocation { Location = mLocation } },
					SearchText = FilterText
				});

			UserDialogs.ShowLoading("Searching inventory...");

			ListItems.Clear();

			var result = await value;

			UserDialogs.HideLoading();

			// A handled authorization failure returns with the list already cleared.
			if (TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
			{
				return;
			}

			if (result.Success)
			{
				var validationResult = CylinderValidationEngine.ValidateInventorySearchListResults(
					result.Value, mRequireTagIdItems, mRequireQuantityControlledItems);

				// Item1 of the validation result says whether the results may be listed, and Item2
				// holds the message shown when they may not.
				if (validationResult.Item1)
				{
					// Only each item's first location is checked. For example, with
					// mRequireTagIdItems false, tagIdValid is true for every item. Non-gas items
					// are always excluded.
					foreach (var item in
						from item in result.Value
						let tagIdValid = !mRequireTagIdItems || item.Locations[0].IsTagIdRequired
						let gasValid = item.ItemType == ItemType.Gas
						let qtyControlValid = !mRequireQuantityControlledItems || item.Locations[0].IsQuantityControlled
						where tagIdValid && gasValid && qtyControlValid
						select item)
					{
						ListItems.Add(new MatchingInventoryViewModel(item));
					}
				}
				else
				{
					DialogManager.Show(new DialogMessage
					{
						ButtonAcceptText = "OK",
						Message = validationResult.Item2,
						Title = INVENTORY_SEARCH_TITLE
					});
				}
				
				// Runs after any successful search, even when validation failed and the list
				// stayed empty. A failed search skips it.
				ClearFilterText();
				FinalizeListItems();
			}
			else
			{
				DialogManager.Show(new DialogMessage
				{
					Title = INVENTORY_SEARCH_TITLE,
					Message = "Error: " + result.Message,
					ButtonAcceptText = "OK"
				});
			}
		}

		/// <summary>
		/// Applies the saved text once and then empties it, so later calls do nothing.
		/// Whitespace-only text is ignored.
		/// </summary>
		public void SetFilterText()
		{
			if (!string.IsNullOrWhiteSpace(mSavedFilterText))
			{
				FilterText = mSavedFilterText;
				mSavedFilterText = string.Empty;
			}
		}
	}
}
