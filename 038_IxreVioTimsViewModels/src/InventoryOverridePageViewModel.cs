/*
 * Searches inventory at one location so the user can pick an item to associate, to associate as an
 * exchange item, or to use as an override. The tapped item is returned to the previous page.
 * InventoryOverridePageModel carries the location, the two mode flags and the existing supplier
 * and part for display. Initialize must run before Search, because it stores that model, sets the
 * title and creates the empty list. Search restricts the query to the location, filters to
 * cylinder exchange items in exchange mode, builds sorted rows, and reports failures or empty
 * results in dialogs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using GalaSoft.MvvmLight.Command;

using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;

using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
	public class InventoryOverridePageModel
	{
		/// <summary>
		/// The exchange flag comes before the associate flag in the parameters; callers must keep
		/// that order.
		/// </summary>
		public InventoryOverridePageModel(string locationCode, bool associateExchangeItem, bool associateItem)
		{
			LocationCode = locationCode;
			ExecutingAssociateItem = associateItem;
			ExecutingAssociateExchangeItem = associateExchangeItem;
		}

		public InventoryOverridePageModel(string locationCode, bool associateExchangeItem, bool associateItem, string currentSupplier, string currentPart) : this(locationCode, associateExchangeItem, associateItem)
		{
			ExistingSupplier = currentSupplier;
			ExistingPart = currentPart;
		}

		public bool ExecutingAssociateExchangeItem { get; set; }

		public bool ExecutingAssociateItem { get; set; }

		public string ExistingPart { get; set; }

		public string ExistingSupplier { get; set; }

		public string LocationCode { get; set; }
	}

	public class InventoryOverridePageViewModel : InventoryPageViewModel
	{
		public string GenericInformation
		{
			get
			{
				// With no existing supplier the text is empty, rather than a formatted pair with a
				// blank supplier.
				if (string.IsNullOrEmpty(mInventoryOverridePageModel.ExistingSupplier))
				{
					return string.Empty;
				}

				return DataFormatter.FormatSupplierPart(mInventoryOverridePageModel.ExistingSupplier, mInventoryOverridePageModel.ExistingPart);
			}
		}

		public override async Task Search()
		{
			if (FilterText.NullTrim().Length >= MinimumSearchLength)
			{
				UserDialogs.ShowLoading("Searching inventory...");

				// Clear the inventory items and build a new temp list
				ListItems.Clear();				

				// Old results are cleared and the list refinalized before the await, so stale rows
				// are gone while the search runs.
				FinalizeListItems();

				// The probe Inventory carries the search text and a single location, limiting
				// results to mLocation.
				Result<List<Inventory>> result = await InventoryManager.SearchInventory(new Inventory
				{
					SearchText = FilterText,
					Locations = new List<InventoryLocation> { new InventoryLocation { Location = mLocation } }
				});

				// When the helper reports an authorization failure as handled, the rest of the
				// method is skipped.
				if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
				{
					if (!result.Success)
					{
						UserDialogs.HideLoading();

						DialogManager.Show(new DialogMessage
						{
							Title = "Inventory Search Failed",
							Message = result.Message,
							ButtonAcceptText = "OK"
						});
					}
					else
					{
						List<Inventory> items = result.Value;

						// Outside exchange mode every item passes. In exchange mode only items
						// with IsCylinderExchangeItem set pass, so results [gas, exchange] become
						// [exchange].
						List<Inventory> cylinderExchangeItems = items
							.Where(item => 
								(!mExchangeItemsOnly || ((mExchangeItemsOnly) && (item.IsCylinderExchangeItem))))
							.ToList();

						_BuildInventoryViewModels(cylinderExchangeItems);

						// Display no items found
						if (!items.Any())
						{
							UserDialogs.HideLoading();

							DialogManager.Show(new DialogMessage
							{
								Title = "Inventory Search",
								Message = "No tag ID required gas items found",
								ButtonAcceptText = "OK"
							});
						}
						else if (mExchangeItemsOnly && !cylinderExchangeItems.Any())
						{
							// Reached only when the search found items but the exchange filter
							// removed all of them. The empty-search dialog above tests the
							// unfiltered list.
							UserDialogs.HideLoading();

							DialogManager.Show(new DialogMessage
							{
								Title = "Inventory Search",
								Message = "No cylinder exchange gas items found",
								ButtonAcceptText = "OK"
							});
						}
					}

					FinalizeListItems();

					UserDialogs.HideLoading();
				}
			}
			else
			{
				DialogManager.Show(new DialogMessage
				{
					Title = "Inventory Search Failed",
					Message = "Search query must be 2 or more characters",
					ButtonAcceptText = "OK"
				});
			}
		}

		//-----------------------------------------------------------
		// Instance
		//-----------------------------------------------------------
		public void Initialize(InventoryOverridePageModel inventoryOverridePageModel)
		{
			// Base initialization runs first. For the title, the associate flag outranks the
			// exchange flag.
			Initialize(true);
			mInventoryOverridePageModel = inventoryOverridePageModel;
			mLocation = mInventoryOverridePageModel.LocationCode;
			mExchangeItemsOnly = mInventoryOverridePageModel.ExecutingAssociateExchangeItem;

			if (mInventoryOverridePageModel.ExecutingAssociateItem)
			{
				PageTitle = "Associate Item";
			}
			else if (mExchangeItemsOnly)
			{
				PageTitle = "Associate Exchange Item";
			}
			else
			{
				PageTitle = "Override Item";
			}

			// A fresh empty list, so the page opens with no rows until a search runs.
			ListItems = new List<IInventoryViewModel>();
			FinalizeListItems();
		}

		//-----------------------------------------------------------
		// Implementation (private)
		//-----------------------------------------------------------
		private bool mExchangeItemsOnly;
		private InventoryOverridePageModel mInventoryOverridePageModel;
		private string mLocation;

		private void _BuildInventoryViewModels(List<Inventory> items)
		{
			// Rows are ordered by supplier, then part. Each row shares the page's tap command and
			// customer-priced flag.
			foreach (Inventory item in items.OrderBy(item => item.Supplier).ThenBy(item => item.Part))
			{
				ListItems.Add(new InventoryViewModel(item, StaticConfiguration.Order.CanViewCost)
				{
					ListItemTappedCommand = ListItemTappedCommand,
					IsCustomerPriced = IsCustomerPriced
				});
			}
		}

		protected override void ItemSelectedAction()
		{
			// The selected Inventory is returned through Back only when the action lock allows it;
			// the lock is not released here.
			if (ActionLockCoordinator.CanActionExecute(BuildActionUri("ItemSelectedAction")))
			{
				Back(SelectedViewModel.Item);
			}
		}
	}
}
