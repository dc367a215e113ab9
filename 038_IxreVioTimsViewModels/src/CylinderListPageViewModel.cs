using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class CylinderListPageViewModel : BaseListPageHelperViewModel<CylinderViewModel, ViewModelHelper>
    {
        private string mMfgSerialNumber;

        public string GenericInformation =>
            "MFG Serial #: " + StringExtensions.NullTrim(mMfgSerialNumber);

        public override string PageTitle => "Existing Cylinders";
        public override string SearchBarPlaceholderText => "Filter cylinders";

        public void Initialize(List<Cylinder> cylinders)
        {
            foreach (var cylinder in cylinders)
            {
                // Each pass overwrites the field, so the header shows the last cylinder's serial;
                // callers pass cylinders that matched one serial search, so they share it.
                mMfgSerialNumber = cylinder.ManufacturerSerialNumber;
                ListItems.Add(new CylinderViewModel(cylinder));
            }

            // Runs once after every item is added, so filtering and display start from the
            // complete list rather than a partial one.
            FinalizeListItems();
        }

        protected override List<CylinderViewModel> GetFilteredListItems() =>
            ListItems.Where(ListViewFilterer.StandardCylinderViewModelFilterClause(FilterText)).ToList();

        protected override void ItemSelectedAction()
        {
            /* only allow the user to cause a transition for an action that has not started execution
             * elsewhere */
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction)), true))
            {
                // In DOT493 mode the list page is dropped from the stack, so going back cannot
                // reach these historical records; otherwise the chosen cylinder is handed back to
                // the previous page.
                if (ViewModelHelper.LocalSettings.ApplicationModeType == ApplicationModeType.EvaluateDot493Regulations)
                {
                    /* This transition should prevent the user from returning to this VM,
                     * since we do not want the user to have access to historical cylinder
                     * data in DOT493 mode. */
                    NavigateForwardRemoveFromStack(DestinationMappings.CylinderInquiryPage, SelectedViewModel.Cylinder);
                }
                else
                {
                    Back(SelectedViewModel.Cylinder);
                }
            }
        }
    }
}
