/*
 * Picks the list cell template for an order line scan from its match state: matched, still
 * matching, or not matched.
 */
using System;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class OrderLineScanDataTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate mIsMatchingViewCellTemplate;
        private readonly DataTemplate mMatchedViewCellTemplate;
        private readonly DataTemplate mNotMatchedViewCellTemplate;

        /// <summary>
        /// The three templates are created once here, and the same instances are returned for every
        /// item.
        /// </summary>
        public OrderLineScanDataTemplateSelector()
        {
            mIsMatchingViewCellTemplate = new DataTemplate(typeof(OrderLineScanIsMatchingViewCell));
            mMatchedViewCellTemplate = new DataTemplate(typeof(OrderLineScanIsMatchedViewCell));
            mNotMatchedViewCellTemplate = new DataTemplate(typeof(OrderLineScanIsNotMatchedViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Any item that is not an OrderLineScanViewModel, including null, ends in the
            // exception below.
            var viewModel = item as OrderLineScanViewModel;
            if (viewModel == null)
            {
                throw new NullReferenceException("Null scan view model");
            }

            if (!viewModel.IsMatch)
            {
                // An unmatched scan shows the matching cell while IsMatchInProgress is set and the
                // not matched cell otherwise.
                return viewModel.IsMatchInProgress ? mIsMatchingViewCellTemplate : mNotMatchedViewCellTemplate;
            }

            // A matched scan gets the matched cell whatever IsMatchInProgress says.
            return mMatchedViewCellTemplate;
        }
    }
}
