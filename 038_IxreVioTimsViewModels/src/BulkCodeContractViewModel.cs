/*
 * Shows a bulk code contract. Its id is always Guid.Empty, its type and hierarchy are BulkCode,
 * and its price is the contract's Ccf price formatted as currency.
 */
using System;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class BulkCodeContractViewModel : BaseContractViewModel<BulkCodeContract>
    {
        public BulkCodeContractViewModel(BulkCodeContract contract)
            : base(contract)
        {
        }

        /// <summary>
        /// ContractDetailsPageViewModel only applies price messages whose ContractId equals this
        /// value, so here that means Guid.Empty.
        /// </summary>
        public override Guid ContractId => Guid.Empty;

        public override ContractType ContractType => Tims.ViewModels.ContractType.BulkCode;

        public override string Description => $"Bulk code: {FullBulkCode}";

        /// <summary>
        /// Trims both parts with NullTrim and joins them with " - "; Description embeds this text.
        /// </summary>
        public string FullBulkCode => Contract.BulkCode.NullTrim() + " - " + Contract.BulkCodeDescription.NullTrim();

        public override ContractHierarchyType? Hierarchy => ContractHierarchyType.BulkCode;

        public override string Price => $"{Contract.CcfPrice:C}";
    }
}
