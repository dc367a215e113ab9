using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of physical inventory count line records; every member comes from IDataAccessBase.
    /// </summary>
    public interface IPhysicalInventoryHardgoodDetailDataAccess : IDataAccessBase<PhysicalInventoryHardgoodDetail>
    {
    }
}
