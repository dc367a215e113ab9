/*
 * Presents a unit-of-measure conversion contract, showing its item, description, conversion factor
 * and unit. A blank location shows as "ALL". It has no contract id and always sits at the
 * unit-of-measure hierarchy level.
 */
namespace IxreVio.Tims.ViewModels
{
    using System;
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.Tims.Models;

    public class UomConvertContractViewModel : BaseContractViewModel<UomConvertContract>
    {
        public UomConvertContractViewModel(UomConvertContract contract) : base(contract)
        {
        }

        #region Binding Properties
        public override Guid ContractId => Guid.Empty;

        public override ContractType ContractType => ViewModels.ContractType.UomConvert;

        public string ConversionFactor => Contract.ConversionFactor.ToString();

        public override string Description => $"Item: {Item}\nLocation: {Location}";

        public override ContractHierarchyType? Hierarchy => ContractHierarchyType.UnitOfMeasure;

        public string Item => DataFormatter.FormatSupplierPart(Contract.Supplier, Contract.Part);

        public string ItemDescription => Contract.Description;
        /// <summary>
        /// A null, empty or whitespace-only location, judged after NullTrim, shows as "ALL";
        /// otherwise the trimmed value is shown.
        /// </summary>
        public string Location
        {
            get
            {
                return string.IsNullOrEmpty(Contract.Location?.NullTrim()) ?
                    "ALL" : Contract.Location.NullTrim();
            }
        }

        public string UnitOfMeasure => Contract.UnitOfMeasure;
        #endregion
    }
}
