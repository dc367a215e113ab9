using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of customer auto-pay records; every member comes from IDataAccessBase.
    /// </summary>
    public interface ICustomerAutoPayDataAccess : IDataAccessBase<CustomerAutoPay>
    {
    }
}
