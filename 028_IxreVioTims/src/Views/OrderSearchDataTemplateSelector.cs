/*
 * Chooses the list-cell layout for each order-search result by its SortMatchType, mapping TagId,
 * Order and Customer matches to their own view-cell templates. The three DataTemplates are created
 * once in the constructor, and the same instances are returned on every call.
 */
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views.OrderSearch;
using System;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class OrderSearchDataTemplateSelector : DataTemplateSelector
    {
        private readonly DataTemplate mOrderSearchCustomerViewCellTemplate;
        private readonly DataTemplate mOrderSearchOrderViewCellTemplate;
        private readonly DataTemplate mOrderSearchTagIdViewCellTemplate;

        public OrderSearchDataTemplateSelector()
        {
            mOrderSearchTagIdViewCellTemplate = new DataTemplate(typeof(OrderSearchTagIdViewCell));
            mOrderSearchOrderViewCellTemplate = new DataTemplate(typeof(OrderSearchOrderViewCell));
            mOrderSearchCustomerViewCellTemplate = new DataTemplate(typeof(OrderSearchCustomerViewCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // An item that is null or not an OrderSearchViewModel ends in a NullReferenceException
            // instead of getting a default template.
            var vm = item as OrderSearchViewModel;

            if (vm == null)
            {
                throw new NullReferenceException("Null scan view model");
            }

            switch (vm.SortMatchType)
            {
                case global::IxreVio.Tims.Models.FrontCounterSortMatchType.TagId:
                    return mOrderSearchTagIdViewCellTemplate;
                case global::IxreVio.Tims.Models.FrontCounterSortMatchType.Order:
                    return mOrderSearchOrderViewCellTemplate;
                case global::IxreVio.Tims.Models.FrontCounterSortMatchType.Customer:
                    return mOrderSearchCustomerViewCellTemplate;
            }

            // Any match type outside the three cases falls back to the order cell template.
            return mOrderSearchOrderViewCellTemplate;
        }
    }
}
