/*
 * Exposes one contract for a selectable, sortable list, with prices, costs and dates as
 * preformatted strings plus visibility flags. IsFirstInGrouping is its only settable property, and
 * Hierarchy may be null.
 */
using System;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public interface IContractViewModel : ISelectableViewModel, IComparable
    {
        Guid ContractId { get; }
        ContractType ContractType { get; }
        string DateSpan { get; }
        string Description { get; }
        string ExpirationDate { get; }
        string FreightCost { get; }
        bool FreightCostIsVisible { get; }
        ContractHierarchyType? Hierarchy { get; }
        bool IsFirstInGrouping { get; set; }
        bool NeedsToBePriced { get; }
        string Price { get; }
        string PriceLevelPrice { get; }
        bool PriceLevelPriceIsVisible { get; }
        string ReplacementCost { get; }
        bool ReplacementCostIsVisible { get; }
        string StartDate { get; }
        string Type { get; }

        /// <summary>
        /// The only member taking a numeric price; it receives the list price as a decimal, while
        /// every price or cost read back is a string.
        /// </summary>
        void SetListPrice(decimal listPrice);
    }
}
