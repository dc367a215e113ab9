/*
 * Chooses which of five list cell layouts displays a staged cylinder scan, based on the scan's
 * state flags. The templates are created once in the constructor, and OnSelectTemplate returns one
 * of these shared instances for each item. It checks acknowledgement first, then matched (split on
 * whether the scan can be saved), then match in progress, with not matched as the fallback.
 */
using System;
using IxreVio.MobileCore.UserInterface.Views.CylinderStaging;
using IxreVio.MobileCore.ViewModels;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class StagedCylinderScanDataTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate mIsMatchingViewCellTemplate;
        private readonly DataTemplate mMatchedErrorViewCellTemplate;
        private readonly DataTemplate mMatchedViewCellTemplate;
        private readonly DataTemplate mNotMatchedViewCellTemplate;
        private readonly DataTemplate mStagedCylinderScanRequiresAcknowledgementViewCell;

        public StagedCylinderScanDataTemplateSelector()
        {
            mStagedCylinderScanRequiresAcknowledgementViewCell =
                new DataTemplate(typeof(StagedCylinderScanRequiresAcknowledgementViewCell));
            mIsMatchingViewCellTemplate = new DataTemplate(typeof(StagedCylinderScanIsMatchingViewCell));
            mMatchedErrorViewCellTemplate = new DataTemplate(typeof(StagedCylinderScanIsMatchedErrorViewCell));
            mMatchedViewCellTemplate = new DataTemplate(typeof(StagedCylinderScanIsMatchedViewCell));
            mNotMatchedViewCellTemplate = new DataTemplate(typeof(StagedCylinderScanIsNotMatchedViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Each check below runs only while no template has been chosen, so the first true
            // condition wins. For example, a scan that is both matched and requires
            // acknowledgement gets the acknowledgement cell.
            DataTemplate viewCellToReturn = null;
            var scanViewModel = item as StagedCylinderScanViewModel;
            // Any item that is not a StagedCylinderScanViewModel, including null, ends here with
            // an exception instead of a fallback template.
            if (scanViewModel == null)
            {
                throw new NullReferenceException("Null scan view model");
            }

            if (scanViewModel.RequiresAcknowledgement)
            {
                viewCellToReturn = mStagedCylinderScanRequiresAcknowledgementViewCell;
            }

            if (viewCellToReturn == null && scanViewModel.IsMatched)
            {
                // A matched scan that cannot be saved gets the error cell instead of the normal
                // matched cell.
                if (!scanViewModel.CanBeSaved)
                {
                    viewCellToReturn = mMatchedErrorViewCellTemplate;
                }
                else
                {
                    viewCellToReturn = mMatchedViewCellTemplate;
                }
            }

            if (viewCellToReturn == null && scanViewModel.IsMatchInProgress)
            {
                viewCellToReturn = mIsMatchingViewCellTemplate;
            }

            // Reached when no flag applies, so every valid item gets a template and null is never
            // returned.
            if (viewCellToReturn == null)
            {
                viewCellToReturn = mNotMatchedViewCellTemplate;
            }

            return viewCellToReturn;
        }
    }
}
