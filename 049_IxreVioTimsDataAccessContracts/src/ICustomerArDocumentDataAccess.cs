using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of customer AR document records; every member comes from IDataAccessBase.
    /// </summary>
    public interface ICustomerArDocumentDataAccess : IDataAccessBase<CustomerArDocument>
    {
    }
}
