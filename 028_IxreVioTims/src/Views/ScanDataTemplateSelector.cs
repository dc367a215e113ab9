/*
 * Chooses which cell layout a list shows for each scan item, based on the item's matching state.
 * The three templates are built once in the constructor, and every item shares them. Any item that
 * is not a ScanViewModel is rejected with an exception instead of falling back to a default
 * layout.
 */
using IxreVio.Tims.ViewModels;
using System;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class ScanDataTemplateSelector : DataTemplateSelector
    {
        #region Public constructors

        public ScanDataTemplateSelector()
        {
            // Xamarin.Forms expects a selector to return the same DataTemplate instances on every
            // call rather than new ones per item.
            mMatchedViewCellTemplate = new DataTemplate(typeof(ScanIsMatchedViewCell));
            mNotMatchedViewCellTemplate = new DataTemplate(typeof(ScanIsNotMatchedViewCell));
            mIsMatchingViewCellTemplate = new DataTemplate(typeof(ScanIsMatchingViewCell));
        }

        #endregion

        #region Overridden methods

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // the item that is being displayed needs to be verified
            var viewModel = item as ScanViewModel;
            // A null item or one of another type both fail the cast and land here.
            if (viewModel == null)
            {
                throw new NullReferenceException("Null scan view model");
            }
            // IsMatchInProgress is only consulted while unmatched, so a matched item with the flag
            // still set gets the matched cell.
            if (viewModel.IsMatched == false)
            {
                return (viewModel.IsMatchInProgress) ? mIsMatchingViewCellTemplate : mNotMatchedViewCellTemplate;
            }

            // matched
            return mMatchedViewCellTemplate;
        }

        #endregion

        #region Private Data

        private readonly DataTemplate mIsMatchingViewCellTemplate;
        private readonly DataTemplate mMatchedViewCellTemplate;

        private readonly DataTemplate mNotMatchedViewCellTemplate;

        #endregion
    }
}
