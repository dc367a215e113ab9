using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;

namespace IxreVio.Tims.DataAccess
{
    /// <summary>
    /// Opens the local database file and creates the tables at startup.
    /// </summary>
    public class DataAccess : IDataAccess
    {
        private readonly ISqliteDatabaseUnencrypted mDatabase;
        private const string DATABASE_NAME = "TimsMobile.sqlite";

        public DataAccess(ISqliteDatabaseUnencrypted database)
        {
            mDatabase = database;
        }

        public void Destroy()
        {
            mDatabase.Destroy();
        }

        public void Initialize()
        {
            // The database must be opened before any table is created.
            mDatabase.Initialize(DATABASE_NAME);

            //Order matters!!
            mDatabase.CreateTables<BranchEntity, LocationEntity, ApplicationDataEntity, TruckEntity, FavoriteDataEntity>(false);

            // Passing false here, unlike the true for the detail table below, keeps these tables
            // as they are.
            mDatabase.CreateTables<CylinderFillEntity, ReceiveFromVendorEntity, PhysicalInventoryHardgoodEntity>(false);
            mDatabase.CreateTables<CustomerContractsEntity, NoteTemplateEntity, SalespersonEntity, TaskTemplateEntity, TerritoryEntity>(false);
            // The stores looked up by secondary or tertiary id get those columns indexed.
            mDatabase.CreateTables<CustomerEntity, CustomerArDocumentEntity, CustomerAutoPayEntity, CylinderBalanceSummaryEntity, CylinderEntity>(true);
            mDatabase.CreateTables<InventoryEntity, OrderEntity, OrderHistoryEntity>(true);
            // This needs to be separate because we recreate it and don't want to wipe the data.
            mDatabase.CreateTable<PhysicalInventoryHardgoodDetailEntity>(true);
        }
    }
}
