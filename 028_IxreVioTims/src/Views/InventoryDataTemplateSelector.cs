using Xamarin.Forms;
using IxreVio.Tims.ViewModels;
using System;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// Provides a custom inventory data template selector.
    /// </summary>
    public class InventoryDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InventoryDataTemplateSelector"/> class.
        /// </summary>
        public InventoryDataTemplateSelector()
        {
            // Retain instances!
            mInventoryViewCell = new DataTemplate(typeof(InventoryViewCell));
            mInventoryHistoryViewCell = new DataTemplate(typeof(InventoryHistoryViewCell));
        }
        /// <summary>
        /// Called when [select template].
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        /// <returns></returns>
        /// <exception cref="System.NullReferenceException">Null scan view model</exception>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Determine which type of view model we are binding to
            IInventoryViewModel viewModel = item as IInventoryViewModel;

            if (viewModel == null)
            {
                throw new NullReferenceException("Null scan view model");
            }

            if (viewModel.IsHistoryItem)
            {
                return mInventoryHistoryViewCell;
            }

            return mInventoryViewCell;
        }

        /// <summary>
        /// The m inventory view cell
        /// </summary>
        private readonly DataTemplate mInventoryViewCell;
        /// <summary>
        /// The m inventory history view cell
        /// </summary>
        private readonly DataTemplate mInventoryHistoryViewCell;
    }
}
