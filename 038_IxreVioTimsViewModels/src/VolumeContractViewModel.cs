/*
 * Presents a volume contract with only the members required by its base: an empty contract id, the
 * Volume contract type and no hierarchy level.
 */
namespace IxreVio.Tims.ViewModels
{
    using System;
    using IxreVio.Tims.Models;

    public class VolumeContractViewModel : BaseContractViewModel<VolumeContract>
    {
        public VolumeContractViewModel(VolumeContract contract) : base(contract)
        {
        }

        #region Binding Properties
        public override Guid ContractId => Guid.Empty;

        public override ContractType ContractType => ViewModels.ContractType.Volume;

        /// <summary>
        /// Volume contracts carry no hierarchy level, so this returns null.
        /// </summary>
        public override ContractHierarchyType? Hierarchy => null;
        #endregion
    }
}
