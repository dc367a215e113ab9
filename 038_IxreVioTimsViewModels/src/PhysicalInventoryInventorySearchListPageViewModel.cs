/*
 * Lets the user pick one inventory item for a physical count, starting from the count sheet rows
 * passed in and widening to a server inventory search. Initialize stores the rows and an optional
 * bin location, lists the rows, and builds the search request for the user's count location.
 * Search replaces the list with results, turning a result back into its count sheet rows when
 * supplier and part match. ItemSelectedAction returns either the matching count sheet row or the
 * raw inventory record to the previous page. The bin location decides which rows can be selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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

  public class PhysicalInventoryInventorySearchListPageViewModel : BaseListPageHelperViewModel<MatchingInventoryViewModel, ViewModelHelper>
  {
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Public Properties
    public override string SearchBarPlaceholderText => "Filter and search inventory";

    #endregion Public Properties
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Public Methods

    public void Initialize(Tuple<string, List<PhysicalInventoryHardgoodDetail>> initializationData)
    {
      PageTitle = "Inventory";

      mLocation = StaticConfiguration.UserConfiguration.PhysicalInventoryCountFileLocation;

      // Copied to an array so later searches can match results against the same rows.
      mPhysicalInventoryHardgoodDetails = initializationData.Item2.ToArray();

      // An empty or null bin location makes every count sheet row selectable; otherwise only rows
      // whose bin matches it are.
      mBinLocation = initializationData.Item1;

      // Display all selected count sheet parts
      ListItems.AddRange(mPhysicalInventoryHardgoodDetails.Select(item => new MatchingInventoryViewModel(item.TranslateToInventory())
      {
        CanBeSelected = String.IsNullOrEmpty(mBinLocation) || mBinLocation.Matches(item.BinLocation),
        HasBeenCounted = item.CountedQuantity.HasValue,
        Id = item.PhysicalInventoryDetailId
      }));
      FinalizeListItems();

      // The search request is built once and reused, with only its SearchText changed by each
      // search.
      mSearchInventory = InventoryManager.CreatPhysicalInventorySearchInventory(mLocation);
    }

    public override async Task Search()
    {
      // Queries shorter than the inventory minimum never reach the server and only produce a
      // message.
      if (FilterText.Length >= CoreConstants.AllowedSearchLength(SearchType.Inventory))
      {
        Result<List<Inventory>> result;

        mSearchInventory.SearchText = FilterText;
        // The search is started before the loading dialog is shown and the list cleared, then
        // awaited.
        var itemTask = InventoryManager.SearchInventory(mSearchInventory);

        UserDialogs.ShowLoading("Searching inventory...");
        // Clearing here means the starting count sheet rows are replaced by the search results
        // rather than merged with them.
        ListItems.Clear();

        result = await itemTask;

        UserDialogs.HideLoading();

        // If the result was an authorization failure, it is handled there and nothing else on the
        // page changes.
        if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
        {
          if (result.Success)
          {
            if (result.Value.HasData())
            {

              var items = new List<MatchingInventoryViewModel>();

              foreach (Inventory item in result.Value)
              {
                // remove any locations that dont match the count location
                if (item.Locations.HasData() && item.Locations.Count > 2)
                {
                  item.Locations = item.Locations.Where(location => location.Location.Matches(mLocation)).ToList();
                }

                // check if any of the screen items are actually in that inventory item
                PhysicalInventoryHardgoodDetail[] physicalInventoryHardgoodDetails = mPhysicalInventoryHardgoodDetails.Where(detail => detail.Supplier.Matches(item.Supplier) && detail.Part.Matches(item.Part)).ToArray();

                if (physicalInventoryHardgoodDetails.HasData())
                {
                  foreach (PhysicalInventoryHardgoodDetail physicalInventoryHardgoodDetail in physicalInventoryHardgoodDetails)
                  {
                    items.Add(new MatchingInventoryViewModel(physicalInventoryHardgoodDetail.TranslateToInventory())
                    {
                      CanBeSelected = String.IsNullOrEmpty(mBinLocation) || physicalInventoryHardgoodDetail.BinLocation.Matches(mBinLocation),
                      HasBeenCounted = physicalInventoryHardgoodDetail.CountedQuantity.HasValue,
                      Id = physicalInventoryHardgoodDetail.PhysicalInventoryDetailId
                    });
                  }
                }
                else
                {
                  // show the result on there own as they help the user know that a part is not there
                  items.Add(new MatchingInventoryViewModel(item)
                  {
                    CanBeSelected = (item.ItemType == ItemType.NonInventory) ? true : false
                  });
                }
              }

              ListItems.AddRange(items);
            }
            else
            {
              // Even with no results the list is finalized below, so the cleared list is shown
              // empty.
              DialogManager.Show(new DialogMessage() { ButtonAcceptText = "OK", Message = "No items found", Title = INVENTORY_SEARCH_TITLE });
            }

            // The query text is cleared before finalizing so the results are not filtered again by
            // the search text.
            ClearFilterText();
            FinalizeListItems();
          }
          else
          {
            DialogManager.Show(new DialogMessage() { Title = INVENTORY_SEARCH_TITLE, Message = "Error: " + result.Message, ButtonAcceptText = "OK" });
          }
        }
      }
      else
      {
        DialogManager.Show(DialogMessageBuilder.BuildSearchQueryTooShortMessage(SearchType.Inventory));
      }
    }

    #endregion Public Methods
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Protected Properties
    protected IInventoryManager InventoryManager => mInventoryManager.Value;
    #endregion Protected Properties
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Protected Methods

    protected override List<MatchingInventoryViewModel> GetFilteredListItems()
    {
      // Client-side filter over supplier, part and full description using the current filter text.
      return ListItems.Where(item => CoreListViewFilterer.StandardItemFilterClause(item.Inventory.Supplier, item.Inventory.Part, item.FullDescription, FilterText)
        ).ToList();
    }

    protected override void ItemSelectedAction()
    {
      if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
      {

        // Rows that cannot be selected release the action lock again, since no navigation follows
        // that would end the action.
        if (SelectedViewModel.CanBeSelected)
        {
          // A row with an Id is mapped back to its count sheet row; rows without one fall through
          // to returning their inventory record.
          PhysicalInventoryHardgoodDetail screenItem = mPhysicalInventoryHardgoodDetails.FirstOrDefault(detail => SelectedViewModel.Id.HasValue && detail.PhysicalInventoryDetailId == SelectedViewModel.Id.Value);

          if (screenItem != null)
          {
            Back(screenItem);
          }
          else
          {
            Back(SelectedViewModel.Inventory);
          }
        }
        else
        {
          ActionLockCoordinator.UnlockAction(BuildActionUri(nameof(ItemSelectedAction)));
        }
      }
    }

    protected override void SortFinalizedListItems()
    {
      // Orders by upper-cased supplier part, then by bin, so matching rows from several bins for
      // one part sit together.
      FinalizedListItems.Sort(delegate (MatchingInventoryViewModel thisObj, MatchingInventoryViewModel objToCompareTo)
      {
        var compareResult = string.Compare(thisObj.SupplierPartUpper, objToCompareTo.SupplierPartUpper, StringComparison.CurrentCulture);

        if (compareResult == 0)
        {
          compareResult = String.Compare(thisObj.BinLocation, objToCompareTo.BinLocation, StringComparison.CurrentCulture);
        }

        return compareResult;
      });
    }

    #endregion Protected Methods
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Variables
    readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
    /// <summary>
    /// Built once in Initialize; Search overwrites its SearchText on each call.
    /// </summary>
    Inventory mSearchInventory;
    PhysicalInventoryHardgoodDetail[] mPhysicalInventoryHardgoodDetails;
    const string INVENTORY_SEARCH_TITLE = "Inventory Search";
    string mBinLocation;
    string mLocation;
    #endregion Variables
  }

}
