/*
 * Builds the list page for choosing a purchase order, either the gas kind or the hardgood kind
 * depending on the tuple's first item. The constructor copies the supplied rows. It gives each row
 * a delegate that finds the row whose number matches the preselected number from the tuple's third
 * item. It then marks that row as selected before finalizing the list. Filtering narrows the rows
 * by number, and confirming a row returns its number and kind to the previous page through Back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.ViewModels.PurchaseOrder
{
    public class PurchaseOrderListPageViewModel : BaseListPageViewModel<PurchaseOrderViewModel>
    {
        private readonly bool mAreGasPurchaseOrders;
        private readonly string mSelectedPurchaseOrderNumber;
        public PurchaseOrderListPageViewModel(Tuple<bool, PurchaseOrderViewModel[], string> poData)
        {
            mAreGasPurchaseOrders = poData.Item1;
            PageTitle = mAreGasPurchaseOrders ? "Gas P/O Numbers" : "Purchase Order Numbers";
            ListItems = poData.Item2.ToList();
            foreach (var purchaseOrderViewModel in ListItems)
            {
                // The delegate reads mSelectedPurchaseOrderNumber when it is called, not when it
                // is built, so it sees the value assigned after this loop. Since the field is
                // readonly, the delegate always resolves to the row preselected at construction,
                // or to null when no number was given or none matches.
                purchaseOrderViewModel.GetPreviousSelectedPurchaseOrderViewModel = () =>
                {
                    PurchaseOrderViewModel previousPurchaseOrderViewModel = null;
                    if (!string.IsNullOrWhiteSpace(mSelectedPurchaseOrderNumber))
                    {
                        previousPurchaseOrderViewModel = ListItems.Find(
                            purchaseOrder => string.Equals(
                                mSelectedPurchaseOrderNumber,
                                purchaseOrder.PurchaseOrderNumber,
                                StringComparison.CurrentCultureIgnoreCase));
                    }

                    return previousPurchaseOrderViewModel;
                };
            }
            mSelectedPurchaseOrderNumber = poData.Item3;
            _SetSelectedViewModel();
            FinalizeListItems();
        }
        private void _SetSelectedViewModel()
        {
            if (!string.IsNullOrWhiteSpace(mSelectedPurchaseOrderNumber))
            {
                // The match ignores case under the current culture, so a preselected "po-1" finds
                // a row numbered "PO-1". When nothing matches, SetSelectedViewModel receives null
                // and the flag update below is skipped.
                SetSelectedViewModel(ListItems.Find(purchaseOrder => string.Equals(
                    mSelectedPurchaseOrderNumber,
                    purchaseOrder.PurchaseOrderNumber,
                    StringComparison.CurrentCultureIgnoreCase)));
                if (SelectedViewModel != null)
                {
                    // Sets the two style flags the same way the row's own HandleListItemSelected
                    // does, so the preselected row looks the same as one tapped by the user.
                    SelectedViewModel.IsActiveAndSelected = SelectedViewModel.IsActive && SelectedViewModel.IsSelected;
                    SelectedViewModel.IsNotActiveAndSelected = !SelectedViewModel.IsActive && SelectedViewModel.IsSelected;
                }
            }
        }
        #region Properties
        public override string SearchBarPlaceholderText => mAreGasPurchaseOrders ? "Filter gas P/O numbers" : "Filter P/O numbers";
        #endregion

        #region Methods
        protected override List<PurchaseOrderViewModel> GetFilteredListItems()
        {
            // Unlike the selection lookup, string.Contains here is ordinal and case-sensitive, so
            // filter text "ab" does not match the number "AB12".
            return ListItems.Where(purchaseOrder => purchaseOrder.PurchaseOrderNumber.Contains(FilterText)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            if (
                ActionLockCoordinator.CanActionExecute(this.BuildActionUri("ItemSelectedAction")))
            {
                // The order type sent back follows the page's gas flag, not anything stored on the
                // chosen row.
                BlanketPoInformation blanketPoInformation = new BlanketPoInformation
                {
                    PoNumber = SelectedViewModel.PurchaseOrderNumber,
                    PurchaseOrderType = mAreGasPurchaseOrders
                        ? PurchaseOrderType.Gas
                        : PurchaseOrderType.Hardgood
                };
                Back(blanketPoInformation);
            }
        }

        #endregion methods
    }
}
