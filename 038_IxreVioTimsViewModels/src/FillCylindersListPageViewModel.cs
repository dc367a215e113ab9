/*
 * Shows the history of cylinder fills. The constructor loads every saved fill from data access,
 * wraps each one in a FillCylinderViewModel and finalizes the list. AddCylinderFill persists a new
 * fill and then appends it. Filtering matches FilterText against each item's supplier part
 * location, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
    public class FillCylindersListPageViewModel : BaseListPageViewModel<FillCylinderViewModel>
    {
        private readonly LazyDependency<ICylinderFillDataAccess> mCylinderFillDataAccess =
            new LazyDependency<ICylinderFillDataAccess>();

        public FillCylindersListPageViewModel()
        {
            ShowMenuIcon = true;
            // The data access is resolved lazily on this first use.
            ListItems.AddRange(CylinderFillDataAccess.SelectAll()
                .Select(fill => new FillCylinderViewModel(fill))
                .ToList());

            FinalizeListItems();
        }

        public override string SearchBarPlaceholderText
        {
            get
            {
                return "Filter history";
            }
        }

        public void AddCylinderFill(CylinderFill cylinderFill)
        {
            /*
             * This is to make sure that if a submission is made before
             * this page would be initially created from reports button
             * the page will contain this new ticket
            */

            IsInitialPageAppearance = false;
            // The fill is saved before it is added to the list. FinalizeListItems follows each
            // change to ListItems here, just as in the constructor.
            CylinderFillDataAccess.Save(cylinderFill);
            ListItems.Add(new FillCylinderViewModel(cylinderFill));
            FinalizeListItems();
        }

        protected ICylinderFillDataAccess CylinderFillDataAccess
        {
            get
            {
                return mCylinderFillDataAccess.Value;
            }
        }

        protected override List<FillCylinderViewModel> GetFilteredListItems()
        {
            // The match is a case-insensitive substring test in the current culture, so a
            // FilterText of "ab" keeps an item located at "LAB-3".
            return ListItems.Where(item => item.SupplierPartLocation.Contains(
                FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }
    }
}
