/*
 * Presents a rebate contract: it formats the item, vendor and unit of measure and shows the rebate
 * as an amount, a percent or the cost, according to the calculation type. Item rebates sit at the
 * Rebate hierarchy level and every other rebate type at FutureRebate; the location is always shown
 * as "ALL".
 */
namespace IxreVio.Tims.ViewModels
{
    using System;
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.Tims.Models;

    public class RebateContractViewModel : BaseContractViewModel<RebateContract>
    {
        public RebateContractViewModel(RebateContract contract) : base(contract)
        {
        }

        #region Binding Properties
        public string ContractDescription => Contract.Contract;

        public override Guid ContractId => Guid.Empty;

        public override ContractType ContractType => ViewModels.ContractType.Rebate;

        public override string Description => $"Item: {Item}\nLocation: {Location}";

        /// <summary>
        /// Only the Item rebate type maps to Rebate; every other type maps to FutureRebate.
        /// </summary>
        public override ContractHierarchyType? Hierarchy =>
            Contract.ContractType == RebateContractType.Item ?
                ContractHierarchyType.Rebate : ContractHierarchyType.FutureRebate;

        public string Item => DataFormatter.FormatSupplierPart(Contract.Supplier, Contract.Part);

        /// <summary>
        /// Fixed text, so rebate contracts always show all locations.
        /// </summary>
        public string Location => "ALL";

        /// <summary>
        /// Percent values are stored as fractions: 0.125 shows as "12.50%". Amounts go through the
        /// PriceFactor-aware formatter, and any other calculation type shows the cost in currency
        /// format.
        /// </summary>
        public string RebateAmount
        {
            get
            {
                switch (Contract.RebateCalculationType)
                {
                    case RebateCalculationType.Amount:
                        return Contract.RebateAmount.ToString(Contract.PriceFactor, string.Empty, string.Empty);
                    case RebateCalculationType.Percent:
                        return $"{Contract.RebatePercent * 100:0.00}%";
                    default:
                        return string.Format("{0:C}", Contract.Cost);
                }
            }
        }

        public string RebateType => Contract.RebateCalculationType.ToDescription();

        public string UnitOfMeasure => Contract.UnitOfMeasure.NullTrim();

        public string Vendor => $"{Contract.VendorNumber.NullTrim()} - {Contract.VendorName.NullTrim()}";
        #endregion
    }
}
