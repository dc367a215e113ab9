using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of order records; every member comes from IDataAccessBase.
    /// </summary>
    public interface IOrderDataAccess : IDataAccessBase<Order>
    {
    }
}
