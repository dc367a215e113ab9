using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of order history records; every member comes from IDataAccessBase.
    /// </summary>
    public interface IOrderHistoryDataAccess : IDataAccessBase<OrderHistory>
    {
    }
}
