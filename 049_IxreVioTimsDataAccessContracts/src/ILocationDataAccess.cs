using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of location records, one of them the default.
    /// </summary>
    public interface ILocationDataAccess : IDataAccessBase<Location>
    {
        Location SelectDefaultLocation();
    }
}
