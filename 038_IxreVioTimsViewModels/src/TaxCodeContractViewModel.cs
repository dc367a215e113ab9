/*
 * Presents a special tax code contract, turning its contract and customer tax flags into text and
 * showing the exempt code and the customer tax code with its description. It has no contract id
 * and always sits at the tax code hierarchy level.
 */
namespace IxreVio.Tims.ViewModels
{
    using System;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.Tims.Models;

    public class TaxCodeContractViewModel : BaseContractViewModel<TaxCodeContract>
    {
        public TaxCodeContractViewModel(TaxCodeContract contract) : base(contract)
        {
        }

        #region Binding Properties
        public override Guid ContractId => Guid.Empty;

        public string ContractTaxFlag => 
            Convert.ToInt32(Contract.TaxFlag).TaxFlagToString();

        public override ContractType ContractType => ViewModels.ContractType.TaxCode;

        /// <summary>
        /// Turns the customer's taxable regions into tax flag text with the same extension the
        /// contract flag uses.
        /// </summary>
        public string CustomerTaxFlag => 
            Contract.CustomerTaxableRegions.TaxFlagToString();

        public override string Description => $"Special tax code: {SpecialTaxCode}";

        /// <summary>
        /// Drops the fractional part, for example 2.9 gives "2".
        /// </summary>
        public string ExemptCode => Math.Floor(Contract.ExemptCode).ToString();

        public string FullCustomerTaxCode => $"{Contract.CustomerTaxCode} - {Contract.CustomerTaxCodeDescription}";

        public override ContractHierarchyType? Hierarchy => ContractHierarchyType.TaxCode;

        public string SpecialTaxCode => Contract.SpecialTaxCode.NullTrim();
        #endregion
    }
}
