using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of note template records; every member comes from IDataAccessBase.
    /// </summary>
    public interface INoteTemplateDataAccess : IDataAccessBase<NoteTemplate>
    {
    }
}
