/*
 * Wraps a Branch model in a base entity keyed by its BranchCode, both when built from a model and
 * when UpdateModel swaps in another.
 */
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class BranchEntity : BaseEntity<Branch>
    {
        public BranchEntity()
        {

        }

        public BranchEntity(Branch branch)
            : base(branch, branch.BranchCode)
        {
        }

        public void UpdateModel(Branch branch)
        {
            ResetModel(branch, branch.BranchCode);
        }
    }
}
