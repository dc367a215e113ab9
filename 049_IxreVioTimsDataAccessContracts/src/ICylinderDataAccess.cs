using IxreVio.MobileCore.Interfaces.Sqlite;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of cylinder records; every member comes from IDataAccessBase.
    /// </summary>
    public interface ICylinderDataAccess : IDataAccessBase<MobileCore.Core.Cylinder>
    {
    }
}
