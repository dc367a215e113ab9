/*
 * Adds a password property and an Initialize overload taking a filename and a password.
 */
namespace IxreVio.MobileCore.Interfaces.Sqlite
{
    public interface ISqliteDatabaseEncrypted : ISqliteDatabase
    {
        string DatabasePassword { get; set; }

        void Initialize(string databaseFilename, string password);
    }
}
