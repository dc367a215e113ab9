/*
 * Picks the list-cell template for a current-cylinder item, using the ACM item cell when the
 * current customer uses advanced cylinder tracking and the plain item cell otherwise.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class CylinderGroupDataTemplateSelector : DataTemplateSelector
    {
        public CylinderGroupDataTemplateSelector()
        {
            mItemViewCell = new DataTemplate(typeof(CylinderSummaryItemViewCell));
            mItemAcmViewCell = new DataTemplate(typeof(CylinderSummaryItemAcmViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item,BindableObject container)
        {
            // Null items and items that are not ICylinderCurrentViewModel fall through to the
            // exception. The tracking method is read on every call, so a changed customer setting
            // applies to later selections.
            if (item is ICylinderCurrentViewModel scanViewModel)
            {
                return CurrentCustomer.Instance.CylinderTrackingMethod == CylinderTrackingMethod.AdvancedCylinderTracking ? mItemAcmViewCell : mItemViewCell;
            }

            throw new System.NullReferenceException("Null scan view model");
        }


        #region Fields

        /** ******************************************************************
         * Fields
         *******************************************************************/

        private readonly DataTemplate mItemViewCell;
        private readonly DataTemplate mItemAcmViewCell;

        #endregion
    }
}
