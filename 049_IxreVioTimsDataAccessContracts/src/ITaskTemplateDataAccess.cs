using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of task template records; every member comes from IDataAccessBase.
    /// </summary>
    public interface ITaskTemplateDataAccess : IDataAccessBase<TaskTemplate>
    {
    }
}
