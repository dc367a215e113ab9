/*
 * Chooses among five cell templates, built once and reused, for cylinder summary rows, based on
 * the kind of row and the current customer's tracking method.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class CylinderSummaryDataTemplateSelector : DataTemplateSelector
    {
        public CylinderSummaryDataTemplateSelector()
        {
            mRentalGroupViewCell = new DataTemplate(typeof(CylinderSummaryRentalGroupViewCell));
            mRentalGroupAcmViewCell = new DataTemplate(typeof(CylinderSummaryRentalGroupAcmViewCell));
            mTagIdViewCell = new DataTemplate(typeof(CylinderSummaryTagIdViewCell));
            mItemViewCell = new DataTemplate(typeof(CylinderSummaryItemViewCell));
            mItemAcmViewCell = new DataTemplate(typeof(CylinderSummaryItemAcmViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var scanViewModel = item as ICylinderSummaryViewModel;

            // The as-cast yields null both for a null item and for one that does not implement
            // ICylinderSummaryViewModel, so either case throws.
            if (scanViewModel == null)
            {
                throw new System.NullReferenceException("Null scan view model");
            }

            var customer = CurrentCustomer.Instance;

            // Rental group is tested first, so a row flagged as both rental group and item gets a
            // rental group cell.
            if (scanViewModel.IsRentalGroup)
            {
                return customer.CylinderTrackingMethod == CylinderTrackingMethod.AdvancedCylinderTracking ? mRentalGroupAcmViewCell : mRentalGroupViewCell;
            }

            // Rows that are neither rental groups nor items get the tag id cell, whatever the
            // tracking method.
            if (!scanViewModel.IsItem)
            {
                return mTagIdViewCell;
            }

            // The remaining rows are items: with AdvancedCylinderTracking this returns the ACM
            // item cell, and with any other method it returns the plain item cell.
            return customer.CylinderTrackingMethod == CylinderTrackingMethod.AdvancedCylinderTracking ? mItemAcmViewCell : mItemViewCell;
        }

        #region Fields

        /** ******************************************************************
         * Fields
         *******************************************************************/

        private readonly DataTemplate mRentalGroupViewCell;
        private readonly DataTemplate mRentalGroupAcmViewCell;
        private readonly DataTemplate mTagIdViewCell;
        private readonly DataTemplate mItemViewCell;
        private readonly DataTemplate mItemAcmViewCell;

        #endregion
    }
}
