namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// Sets up and clears the local database.
	/// </summary>
	public interface IResourceAccessManager
	{
		void InitializeDatabase();

		void TruncateCustomerData();

		void TruncateDatabase(bool isAppReset);
	}
}
