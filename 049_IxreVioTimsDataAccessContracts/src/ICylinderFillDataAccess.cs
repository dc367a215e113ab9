using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of cylinder fill records; every member comes from IDataAccessBase.
    /// </summary>
    public interface ICylinderFillDataAccess : IDataAccessBase<CylinderFill>
    {
    }
}
