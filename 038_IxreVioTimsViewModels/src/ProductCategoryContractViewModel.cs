/*
 * Presents a product category contract, trimming and upper-casing its code and description and
 * showing its margin, discount and price level. It carries no contract id and always sits at the
 * product category hierarchy level.
 */
namespace IxreVio.Tims.ViewModels
{
    using System;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.Tims.Models;

    public class ProductCategoryContractViewModel : BaseContractViewModel<ProductCategoryContract>
    {
        public ProductCategoryContractViewModel(ProductCategoryContract contract) : base(contract)
        {
        }

        #region Binding Properties
        /// <summary>
        /// Product category contracts have no id of their own, so Guid.Empty is returned.
        /// </summary>
        public override Guid ContractId => Guid.Empty;

        public override ContractType ContractType => ViewModels.ContractType.ProductCategory;

        public override string Description => $"Product category: {Contract.ProductCategoryCode.NullTrim()}";

        public string GrossMargin => $"{Contract.GrossMarginPercent}%";

        public override ContractHierarchyType? Hierarchy => ContractHierarchyType.ProductCategory;

        public string Multiplier => $"{Contract.PriceLevelDiscount}";

        public string PriceLevel => Convert.ToInt32(Contract.PriceLevel).ToString();

        /// <summary>
        /// NullTrim runs before ToUpper, so the code is shown trimmed and in capitals.
        /// </summary>
        public string ProductCategory => Contract.ProductCategoryCode.NullTrim().ToUpper();

        public string ProductCategoryDescription => Contract.Description.NullTrim().ToUpper();
        #endregion
    }
}
