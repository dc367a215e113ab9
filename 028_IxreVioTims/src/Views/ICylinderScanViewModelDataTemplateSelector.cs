/*
 * Chooses the list cell template for each scan view model item by its match state. The three
 * templates are built once and reused for every item.
 */
using System;

using Xamarin.Forms;

using IxreVio.Tims.Pages;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views
{
    public class ICylinderScanViewModelDataTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate mIsMatchingViewCellTemplate;
        readonly DataTemplate mMatchedViewCellTemplate;
        readonly DataTemplate mNotMatchedViewCellTemplate;

        public ICylinderScanViewModelDataTemplateSelector ()
        {
            mIsMatchingViewCellTemplate = new DataTemplate (typeof (ICylinderScanViewModelIsMatchingViewCell));
            mMatchedViewCellTemplate    = new DataTemplate (typeof (ICylinderScanViewModelIsMatchedViewCell));
            mNotMatchedViewCellTemplate = new DataTemplate (typeof (ICylinderScanViewModelIsNotMatchedViewCell));
        }

        protected override DataTemplate OnSelectTemplate (Object item, BindableObject container)
        {
            var lScanViewModel  = item as ICylinderScanViewModel;

            // Any item that is not an ICylinderScanViewModel, including null, throws here instead
            // of getting a default cell.
            if (lScanViewModel == null)
            {
                throw new NullReferenceException ("Null scan view model");
            }

            // IsMatch is checked first, so an item with both flags set gets the matched cell.
            if (lScanViewModel.IsMatch)
            {
                return mMatchedViewCellTemplate;
            }

            if (lScanViewModel.IsMatchInProgress)
            {
                return mIsMatchingViewCellTemplate;
            }

            return mNotMatchedViewCellTemplate;
        }
    }
}
