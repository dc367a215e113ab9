/*
 * Presents a price contract for display, turning the contract and its calculated price into
 * formatted strings and deciding which hierarchy level and contract type it belongs to. Price
 * prefers an explicit contract price and otherwise takes the price-level price, applying the
 * discount when the level is not zero. Cost rows depend on the order configuration. SetListPrice
 * writes back onto the contract and notifies the view.
 */
namespace IxreVio.Tims.ViewModels
{
    using System;
    using System.ComponentModel;
    using IxreVio.MobileCore.IocService;
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.Tims.Models;
    using IxreVio.Tims.Settings.Contracts;

    public class PriceContractViewModel : BaseContractViewModel<PriceContract>
    {
        #region Dependencies
        private readonly LazyDependency<ILocalSettings> mLocalSettings =
            new LazyDependency<ILocalSettings>();
        #endregion

        public PriceContractViewModel(PriceContract contract)
            : base(contract)
        {
        }

        #region Binding Properties
        public override Guid ContractId => Contract.PriceContractId;

        /// <summary>
        /// A missing taxable region becomes the type's default value before conversion to the tax
        /// flag text.
        /// </summary>
        public string ContractTaxFlag =>
            Convert.ToInt32(Contract.TaxableRegionType.GetValueOrDefault()).TaxFlagToString();

        /// <summary>
        /// Regular contracts show as Price, and every other model contract type shows as Future.
        /// </summary>
        public override ContractType ContractType =>
            Contract.ContractType == Models.ContractType.Regular ?
                ViewModels.ContractType.Price : ViewModels.ContractType.Future;

        public string Cost => string.Format("{0:C}", Contract.Cost);

        public override string Description =>
            $"Item: {Item}\nLocation: {Location}";

        /// <summary>
        /// Drops the fractional part, for example 3.7 gives "3"; a missing code gives "0".
        /// </summary>
        public string ExemptCode =>
            Math.Floor(Contract.ExemptCode.GetValueOrDefault()).ToString();

        /// <summary>
        /// A missing calculated price or freight cost shows as zero in currency format.
        /// </summary>
        public override string FreightCost =>
            Contract.CalculatedPrice?.FreightCost?
                .ToString("C") ?? 0.ToString("C");

        /// <summary>
        /// Reads IsFreightIncludedInCost, treating a missing CalculatedPrice as not included, like
        /// FreightCost above; any nonzero value counts as included.
        /// </summary>
        public override bool FreightCostIsVisible =>
            Models.StaticConfiguration.Order.DoShowCostInInquiry &&
            ((Contract.CalculatedPrice?.IsFreightIncludedInCost).GetValueOrDefault() != 0);

        public string GrossMargin => string.Format("{0}%", Contract.GrossMarginPercent);

        /// <summary>
        /// Picks one of four levels from two tests: Regular or not, and whether Location is blank
        /// or whitespace, which means all locations.
        /// </summary>
        public override ContractHierarchyType? Hierarchy =>
            Contract.ContractType == Models.ContractType.Regular ?
                string.IsNullOrWhiteSpace(Contract.Location) ? ContractHierarchyType.RegularAllLocations 
                    : ContractHierarchyType.RegularSingleLocation :
                String.IsNullOrWhiteSpace(Contract.Location) ? ContractHierarchyType.FutureAllLocations 
                    : ContractHierarchyType.FutureSingleLocation;

        public string Item => DataFormatter.FormatSupplierPart(Contract.Supplier, Contract.Part);

        public string ItemDescription => Contract.Description;

        public string ListPrice => Contract.ListPrice.HasValue ? 
            string.Format("{0:C}", Contract.ListPrice) : string.Empty;

        /// <summary>
        /// Falls back from the contract location to the calculated price's location and then to
        /// "ALL".
        /// </summary>
        public string ListPriceLocation =>
            string.IsNullOrWhiteSpace(Contract.Location) ?
                (string.IsNullOrWhiteSpace(Contract.CalculatedPrice?.Location) ?
                    "ALL" :
                    Contract.CalculatedPrice.Location) : 
                    Contract.Location;

        /// <summary>
        /// A null, empty or whitespace-only location, judged after NullTrim, shows as "ALL".
        /// </summary>
        public string Location => string.IsNullOrEmpty(Contract.Location?.NullTrim()) ?
            "ALL" : Contract.Location?.NullTrim();

        /// <summary>
        /// Shows the raw Discount, the same value Price multiplies by.
        /// </summary>
        public string Multiplier => string.Format("{0}", Contract.Discount);

        /// <summary>
        /// True until a list price is set, which SetListPrice does.
        /// </summary>
        public override bool NeedsToBePriced => !Contract.ListPrice.HasValue;

        /// <summary>
        /// For example, with no contract price, PriceLevel 2, a level price of 10 and Discount 0.9,
        /// the price is 10 × 0.9 = 9. An explicit contract price is used as is, without the
        /// discount.
        /// </summary>
        public override string Price
        {
            get
            {
                var tempPrice = 
                    Contract.ContractPrice ??
                    Contract.PriceForPriceLevel[Convert.ToInt32(Contract.PriceLevel)];
                if (!Contract.ContractPrice.HasValue && Contract.PriceLevel != 0)
                {
                    tempPrice *= Contract.Discount;
                }

                // Formatted through the PriceFactor-aware ToString overload with empty extra
                // arguments.
                return tempPrice.ToString(Contract.PriceFactor, string.Empty, string.Empty);
            }
        }
            
        public string PriceLevel => Convert.ToInt32(Contract.PriceLevel).ToString();

        /// <summary>
        /// When the level has no entry, TryGetValue leaves 0, so zero is shown in currency format.
        /// </summary>
        public override string PriceLevelPrice
        {
            get
            {
                Contract.PriceForPriceLevel.TryGetValue(Contract.PriceLevel, out decimal unusedLevelPrice);
                return unusedLevelPrice.ToString("C");
            }
        }

        public override bool PriceLevelPriceIsVisible => (Contract.PriceLevel > 0);

        public override string ReplacementCost =>
            Contract.CalculatedPrice?.ReplacmentCost?
                .ToString("C") ?? 0.ToString("C");

        public override bool ReplacementCostIsVisible => StaticConfiguration.Order.DoShowCostInInquiry;

        public bool UseTaxOverrides => Contract.UseTaxOverrides;
        #endregion

        #region Commands
        /// <summary>
        /// Setting a value also makes NeedsToBePriced false; a change is raised for ListPrice.
        /// </summary>
        public override void SetListPrice(decimal listPrice)
        {
            Contract.ListPrice = listPrice;
            RaisePropertyChanged(() => ListPrice);
        }
        #endregion

        #region Dependency Properties
        protected ILocalSettings LocalSettings => mLocalSettings.Value;
        #endregion
    }
}
