/*
 * Wraps a contract of type TType for display, turning its start, expiration and last-change dates
 * into culture short-date strings. A missing date shows as DateTime.MinValue's short date rather
 * than as blank text. Derived classes must supply the contract id, contract type and hierarchy.
 * Pricing members default to an empty string, false or an unset value until a derived class
 * overrides them.
 */
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using System;

namespace IxreVio.Tims.ViewModels
{
    public abstract class BaseContractViewModel<TType> : BaseViewModel, IContractViewModel
        where TType : IContract
    {
        protected BaseContractViewModel(TType contract)
        {
            Contract = contract;
        }

        public abstract Guid ContractId { get; }

        public TType Contract { get; }

        /// <summary>
        /// Built from the formatted StartDate and ExpirationDate, so a missing date appears in the
        /// span as DateTime.MinValue's short date.
        /// </summary>
        public string DateSpan => StartDate + " - " + ExpirationDate;

        public abstract ContractType ContractType { get; }

        public virtual string Description => ContractType.ToDescription();

        /// <summary>
        /// The "d" format follows the current culture's short date pattern.
        /// </summary>
        public string ExpirationDate => Contract.ExpirationDate != null
            ? Contract.ExpirationDate.Value.ToString("d")
            : DateTime.MinValue.ToString("d");

        public abstract ContractHierarchyType? Hierarchy { get; }

        public virtual string FreightCost { get; }

        public virtual bool FreightCostIsVisible { get; }

        public bool IsFirstInGrouping { get; set; }

        public string LastChangeDate => Contract.LastChangeDate != null
            ? Contract.LastChangeDate.Value.ToString("d")
            : DateTime.MinValue.ToString("d");

        public virtual bool NeedsToBePriced => false;

        public virtual string Price => string.Empty;

        public virtual string PriceLevelPrice { get; }

        public virtual bool PriceLevelPriceIsVisible { get; }

        public virtual string ReplacementCost { get; }

        public virtual bool ReplacementCostIsVisible { get; }

        public string StartDate => Contract.StartDate != null
            ? Contract.StartDate.Value.ToString("d")
            : DateTime.MinValue.ToString("d");

        /// <summary>
        /// Uppercases the same text that the default Description returns.
        /// </summary>
        public virtual string Type => ContractType.ToDescription().ToUpper();

        /// <summary>
        /// Does nothing by default, so a list price update has no visible effect unless a derived
        /// class overrides this.
        /// </summary>
        public virtual void SetListPrice(decimal listPrice)
        {
        }
    }
}
