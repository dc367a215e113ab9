namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Opens the local database and creates its tables, or removes it.
    /// </summary>
    public interface IDataAccess
    {
        void Destroy();

        void Initialize();
    }
}
