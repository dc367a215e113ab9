using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of truck records; every member comes from IDataAccessBase.
    /// </summary>
    public interface ITruckDataAccess : IDataAccessBase<Truck>
    {
    }
}
