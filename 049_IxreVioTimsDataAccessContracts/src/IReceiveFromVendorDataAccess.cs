using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of receive-from-vendor records; every member comes from IDataAccessBase.
    /// </summary>
    public interface IReceiveFromVendorDataAccess : IDataAccessBase<ReceiveFromVendor>
    {
    }
}
