/*
 * Shows the lines of one physical inventory count sheet as a list that can be filtered by counted
 * state and sorted three ways, and opens the entry page for the line the user picks. Initialize
 * stores the count sheet, loads its detail rows by CountId and wires the sort and filter drawer
 * callbacks. Each callback closes its drawer, stores the new choice in mSortTypeApplied or
 * mFilterTypesApplied and calls FinalizeListItems. The overridden GetListItems,
 * GetFilteredListItems and SortFinalizedListItems read that stored state. Refresh swaps in a
 * freshly loaded row after one has been edited.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;
using System.Linq;

namespace IxreVio.Tims.ViewModels
{

  public class PhysicalInventoryHardgoodDetailListPageViewModel : BaseListPageViewModel<PhysicalInventoryHardgoodDetailViewModel>
  {
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Public Properties
    public override string SearchBarPlaceholderText => "Filter inventory";
    /// <summary>
    /// Initialize dereferences both drawer models, so they must be assigned before it is called.
    /// </summary>
    public FilterDrawerViewModel FilterDrawerViewModel { get; set; }
    public SortDrawerViewModel SortDrawerViewModel { get; set; }
    #endregion Public Properties
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Public Methods
    public void Initialize(PhysicalInventoryHardgood physicalInventoryHardgood)
    {
      mPhysicalInventoryHardgood = physicalInventoryHardgood;
      PageTitle = "Count Sheet Items";

      // An empty array means no counted-state filter, so _Filter lets every row through until the
      // filter drawer supplies types.
      mFilterTypesApplied = new ListPageFilterType[] { };

      // A SortOrder of 1 starts the list in bin order; any other value, such as 0 or 2, starts it
      // in supplier and part order.
      mSortTypeApplied = physicalInventoryHardgood.SortOrder == 1 ? ListPageSortType.BinLocation : ListPageSortType.SupplierPart;

      foreach (PhysicalInventoryHardgoodDetail detail in PhysicalInventoryHardgoodDetailDataAccess.SelectByIndex(physicalInventoryHardgood.CountId))
      {
        ListItems.Add(new PhysicalInventoryHardgoodDetailViewModel(detail, physicalInventoryHardgood));
      }

      SortDrawerViewModel.AddSortTypes(new ListPageSortType[] { ListPageSortType.SupplierPart, ListPageSortType.BinLocation, ListPageSortType.PresentationIndex });
      // The drawer is closed first, then the stored sort type is replaced and the visible list
      // rebuilt.
      SortDrawerViewModel.ApplySort = new Action<ListPageSortType>((newType) =>
      {
        ShowHideDrawer(SortDrawerIndex);
        mSortTypeApplied = newType;
        RaisePropertyChanged(() => SortTypeApplied);
        FinalizeListItems();
      });

      FilterDrawerViewModel.AddFilterTypes(new ListPageFilterType[] { ListPageFilterType.Counted, ListPageFilterType.NotCounted });
      // Both counted-state properties are raised so any bound count badge and selection state
      // update together.
      FilterDrawerViewModel.ApplyFilter = new Action<ListPageFilterType[]>((newTypes) =>
      {
        ShowHideDrawer(FilterDrawerIndex);
        mFilterTypesApplied = newTypes;
        RaisePropertyChanged(() => FilterTypesAppliedCount);
        RaisePropertyChanged(() => FilterTypesApplied);
        FinalizeListItems();
      });

      // Builds the first visible list with the default sort and no filters.
      FinalizeListItems();
    }

    public override void Refresh(object data)
    {
      base.Refresh(data);

      // Only a Guid is handled, and it is taken to be the PhysicalInventoryDetailId of the row
      // that changed; other data leaves the list as it is.
      if (data is Guid)
      {
        Guid detailId = (Guid)data;
        PhysicalInventoryHardgoodDetail updatedDetail = PhysicalInventoryHardgoodDetailDataAccess.Select(detailId);
        // The old view model is removed and a new one is built from the reloaded row; when no row
        // has that id, the new row is still added.
        var item = ListItems.FirstOrDefault(detail => detail.PhysicalInventoryDetailId == detailId);
        if (item != null)
        {
          ListItems.Remove(item);
        }
        ListItems.Add(new PhysicalInventoryHardgoodDetailViewModel(updatedDetail, mPhysicalInventoryHardgood));
        FinalizeListItems();
      }
    }

    #endregion Public Methods
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Protected Properties
    protected IPhysicalInventoryHardgoodDetailDataAccess PhysicalInventoryHardgoodDetailDataAccess => mPhysicalInventoryHardgoodDetailDataAccess.Value;

    #endregion Protected Properties
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Protected Methods
    protected override List<PhysicalInventoryHardgoodDetailViewModel> GetFilteredListItems()
    {
      // A row must pass both the counted-state filter and its own match against the trimmed filter
      // text.
      return GetListItems().Where(physicalInventoryHardgoodDetail => _Filter(physicalInventoryHardgoodDetail) && physicalInventoryHardgoodDetail.Filter(FilterText.NullTrim())).ToList();
    }

    protected override List<PhysicalInventoryHardgoodDetailViewModel> GetListItems()
    {
      return ListItems.Where(item => _Filter(item)).ToList();
    }

    protected override void ItemSelectedAction()
    {
      if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
      {
        // The count sheet is handed on holding only the chosen detail row, replacing any list it
        // held before.
        mPhysicalInventoryHardgood.PhysicalInventoryHardgoodDetails = new List<PhysicalInventoryHardgoodDetail>() { SelectedViewModel.PhysicalInventoryHardgoodDetail };
        NavigateForward(DestinationMappings.PhysicalInventoryEntryPage, mPhysicalInventoryHardgood);
      }
    }

    protected override void SortFinalizedListItems()
    {
      switch (mSortTypeApplied)
      {
        case ListPageSortType.SupplierPart:
          // Supplier and part order is left to the base class ordering.
          base.SortFinalizedListItems();
          break;

        case ListPageSortType.BinLocation:
          // Orders by bin, then by supplier part within a bin: rows A1/P2 and A1/P1 tie on bin A1,
          // so P1 sorts before P2.
          FinalizedListItems.Sort(delegate (PhysicalInventoryHardgoodDetailViewModel thisObj, PhysicalInventoryHardgoodDetailViewModel objToCompareTo)
          {
            int compareResult = String.Compare(thisObj.BinLocation, objToCompareTo.BinLocation, StringComparison.CurrentCulture);

            if (compareResult == 0)
            {
              compareResult = String.Compare(thisObj.SupplierPart, objToCompareTo.SupplierPart, StringComparison.CurrentCulture);
            }

            return compareResult;
          });
          break;

        case ListPageSortType.PresentationIndex:
          FinalizedListItems.Sort(delegate (PhysicalInventoryHardgoodDetailViewModel thisObj, PhysicalInventoryHardgoodDetailViewModel objToCompareTo)
          {
            // Orders by the detail row's PresentationIndex, smallest first.
            return thisObj.PhysicalInventoryHardgoodDetail.PresentationIndex.CompareTo(objToCompareTo.PhysicalInventoryHardgoodDetail.PresentationIndex);

          });
          break;
      }
    }

    #endregion Protected Methods
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Private Properties
    #endregion Private Properties
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Private Methods
    private Boolean _Filter(PhysicalInventoryHardgoodDetailViewModel viewModel)
    {
      // With NotCounted applied counted rows are dropped, and with Counted applied uncounted rows
      // are dropped; with both applied every row is dropped.
      var include = true;
      if (mFilterTypesApplied.Contains(ListPageFilterType.NotCounted))
      {
        if (viewModel.HasBeenCounted == true)
        {
          include = false;
        }
      }

      if (mFilterTypesApplied.Contains(ListPageFilterType.Counted))
      {
        if (viewModel.HasBeenCounted == false)
        {
          include = false;
        }
      }

      return include;
    }

    #endregion Private Methods
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    #region Variables
    readonly LazyDependency<IPhysicalInventoryHardgoodDetailDataAccess> mPhysicalInventoryHardgoodDetailDataAccess = new LazyDependency<IPhysicalInventoryHardgoodDetailDataAccess>();
    /// <summary>
    /// Set by Initialize and reused by Refresh and ItemSelectedAction, so neither can run before
    /// it.
    /// </summary>
    PhysicalInventoryHardgood mPhysicalInventoryHardgood;
    #endregion Variables
  }

}
