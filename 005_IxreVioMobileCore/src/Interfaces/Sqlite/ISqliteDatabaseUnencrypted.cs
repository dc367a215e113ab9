namespace IxreVio.MobileCore.Interfaces.Sqlite
{
    /// <summary>
    /// The database that needs no password: initialise it with its filename only.
    /// </summary>
    public interface ISqliteDatabaseUnencrypted : ISqliteDatabase
    {
    }
}
