using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using Nito.AsyncEx.Synchronous;
using System.Linq;

namespace IxreVio.Tims.Managers
{
	/// <summary>
	/// Used to update and access local application resources
	/// </summary>
	/// <seealso cref="IResourceAccessManager" />
	public class ResourceAccessManager : IResourceAccessManager
	{
		/// <summary>
		/// The application data access
		/// </summary>
		private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();

		/// <summary>
		/// The branch data access
		/// </summary>
		private readonly LazyDependency<IBranchDataAccess> mBranchDataAccess = new LazyDependency<IBranchDataAccess>();

		/// <summary>
		/// The customer ar document data access
		/// </summary>
		private readonly LazyDependency<ICustomerArDocumentDataAccess> mCustomerArDocumentDataAccess = new LazyDependency<ICustomerArDocumentDataAccess>();

		/// <summary>
		/// The customer automatic pay data access
		/// </summary>
		private readonly LazyDependency<ICustomerAutoPayDataAccess> mCustomerAutoPayDataAccess = new LazyDependency<ICustomerAutoPayDataAccess>();

		/// <summary>
		/// The customer contracts data access
		/// </summary>
		private readonly LazyDependency<ICustomerContractsDataAccess> mCustomerContractsDataAccess = new LazyDependency<ICustomerContractsDataAccess>();

		/// <summary>
		/// The customer data access
		/// </summary>
		private readonly LazyDependency<ICustomerDataAccess> mCustomerDataAccess = new LazyDependency<ICustomerDataAccess>();

		/// <summary>
		/// The cylinder balance summary data access
		/// </summary>
		private readonly LazyDependency<ICylinderBalanceSummaryDataAccess> mCylinderBalanceSummaryDataAccess = new LazyDependency<ICylinderBalanceSummaryDataAccess>();

		/// <summary>
		/// The cylinder data access
		/// </summary>
		private readonly LazyDependency<ICylinderDataAccess> mCylinderDataAccess = new LazyDependency<ICylinderDataAccess>();

		/// <summary>
		/// The cylinder fill data access
		/// </summary>
		private readonly LazyDependency<ICylinderFillDataAccess> mCylinderFillDataAccess = new LazyDependency<ICylinderFillDataAccess>();

		/// <summary>
		/// The data access
		/// </summary>
		private readonly LazyDependency<IDataAccess> mDataAccess = new LazyDependency<IDataAccess>();

		/// <summary>
		/// The favorite data access
		/// </summary>
		private readonly LazyDependency<IFavoriteDataAccess> mFavoriteDataAccess = new LazyDependency<IFavoriteDataAccess>();

		/// <summary>
		/// The inventory data access
		/// </summary>
		private readonly LazyDependency<IInventoryDataAccess> mInventoryDataAccess = new LazyDependency<IInventoryDataAccess>();

		/// <summary>
		/// The location data access
		/// </summary>
		private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess = new LazyDependency<ILocationDataAccess>();

		/// <summary>
		/// The note template data access
		/// </summary>
		private readonly LazyDependency<INoteTemplateDataAccess> mNoteTemplateDataAccess = new LazyDependency<INoteTemplateDataAccess>();

		/// <summary>
		/// The order data access
		/// </summary>
		private readonly LazyDependency<IOrderDataAccess> mOrderDataAccess = new LazyDependency<IOrderDataAccess>();

		/// <summary>
		/// The order history data access
		/// </summary>
		private readonly LazyDependency<IOrderHistoryDataAccess> mOrderHistoryDataAccess = new LazyDependency<IOrderHistoryDataAccess>();

		/// <summary>
		/// The physical inventory hardgood data access
		/// </summary>
		private readonly LazyDependency<IPhysicalInventoryHardgoodDataAccess> mPhysicalInventoryHardgoodDataAccess = new LazyDependency<IPhysicalInventoryHardgoodDataAccess>();

		/// <summary>
		/// The physical inventory hardgood detail data access
		/// </summary>
		private readonly LazyDependency<IPhysicalInventoryHardgoodDetailDataAccess> mPhysicalInventoryHardgoodDetailDataAccess = new LazyDependency<IPhysicalInventoryHardgoodDetailDataAccess>();

		/// <summary>
		/// The receive from vendor data access
		/// </summary>
		private readonly LazyDependency<IReceiveFromVendorDataAccess> mReceiveFromVendorDataAccess = new LazyDependency<IReceiveFromVendorDataAccess>();

		/// <summary>
		/// The salesperson data access
		/// </summary>
		private readonly LazyDependency<ISalespersonDataAccess> mSalespersonDataAccess = new LazyDependency<ISalespersonDataAccess>();

		/// <summary>
		/// The task template data access
		/// </summary>
		private readonly LazyDependency<ITaskTemplateDataAccess> mTaskTemplateDataAccess = new LazyDependency<ITaskTemplateDataAccess>();

		/// <summary>
		/// The territory data access
		/// </summary>
		private readonly LazyDependency<ITerritoryDataAccess> mTerritoryDataAccess = new LazyDependency<ITerritoryDataAccess>();

		/// <summary>
		/// The local settings
		/// </summary>
		private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

		/// <summary>
		/// The truck data access
		/// </summary>
		private readonly LazyDependency<ITruckDataAccess> mTruckDataAccess = new LazyDependency<ITruckDataAccess>();

		/// <summary>
		/// Gets the application data access.
		/// </summary>
		/// <value>The application data access.</value>
		protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;

		/// <summary>
		/// Gets the branch data access.
		/// </summary>
		/// <value>The branch data access.</value>
		protected IBranchDataAccess BranchDataAccess => mBranchDataAccess.Value;

		/// <summary>
		/// Gets the customer ar document data access.
		/// </summary>
		/// <value>The customer ar document data access.</value>
		protected ICustomerArDocumentDataAccess CustomerArDocumentDataAccess => mCustomerArDocumentDataAccess.Value;

		/// <summary>
		/// Gets the customer automatic pay data access.
		/// </summary>
		/// <value>The customer automatic pay data access.</value>
		protected ICustomerAutoPayDataAccess CustomerAutoPayDataAccess => mCustomerAutoPayDataAccess.Value;

		/// <summary>
		/// Gets the customer contracts data access.
		/// </summary>
		/// <value>The customer contracts data access.</value>
		protected ICustomerContractsDataAccess CustomerContractsDataAccess => mCustomerContractsDataAccess.Value;

		/// <summary>
		/// Gets the customer data access.
		/// </summary>
		/// <value>The customer data access.</value>
		protected ICustomerDataAccess CustomerDataAccess => mCustomerDataAccess.Value;

		/// <summary>
		/// Gets the cylinder balance summary data access.
		/// </summary>
		/// <value>The cylinder balance summary data access.</value>
		protected ICylinderBalanceSummaryDataAccess CylinderBalanceSummaryDataAccess => mCylinderBalanceSummaryDataAccess.Value;

		/// <summary>
		/// Gets the cylinder data access.
		/// </summary>
		/// <value>The cylinder data access.</value>
		protected ICylinderDataAccess CylinderDataAccess => mCylinderDataAccess.Value;

		/// <summary>
		/// Gets the cylinder fill data access.
		/// </summary>
		/// <value>The cylinder fill data access.</value>
		protected ICylinderFillDataAccess CylinderFillDataAccess => mCylinderFillDataAccess.Value;

		/// <summary>
		/// Gets the data access.
		/// </summary>
		/// <value>The data access.</value>
		protected IDataAccess DataAccess => mDataAccess.Value;

		/// <summary>
		/// Gets the favorite data access.
		/// </summary>
		/// <value>The favorite data access.</value>
		protected IFavoriteDataAccess FavoriteDataAccess => mFavoriteDataAccess.Value;

		/// <summary>
		/// Gets the inventory data access.
		/// </summary>
		/// <value>The inventory data access.</value>
		protected IInventoryDataAccess InventoryDataAccess => mInventoryDataAccess.Value;

		/// <summary>
		/// Gets the location data access.
		/// </summary>
		/// <value>The location data access.</value>
		protected ILocationDataAccess LocationDataAccess => mLocationDataAccess.Value;

		/// <summary>
		/// Gets the note template data access.
		/// </summary>
		/// <value>The note template data access.</value>
		protected INoteTemplateDataAccess NoteTemplateDataAccess => mNoteTemplateDataAccess.Value;

		/// <summary>
		/// Gets the order data access.
		/// </summary>
		/// <value>The order data access.</value>
		protected IOrderDataAccess OrderDataAccess => mOrderDataAccess.Value;

		/// <summary>
		/// Gets the order history data access.
		/// </summary>
		/// <value>The order history data access.</value>
		protected IOrderHistoryDataAccess OrderHistoryDataAccess => mOrderHistoryDataAccess.Value;

		/// <summary>
		/// Gets the physical inventory hardgood data access.
		/// </summary>
		/// <value>The physical inventory hardgood data access.</value>
		protected IPhysicalInventoryHardgoodDataAccess PhysicalInventoryHardgoodDataAccess => mPhysicalInventoryHardgoodDataAccess.Value;

		/// <summary>
		/// Gets the physical inventory hardgood detail data access.
		/// </summary>
		/// <value>The physical inventory hardgood detail data access.</value>
		protected IPhysicalInventoryHardgoodDetailDataAccess PhysicalInventoryHardgoodDetailDataAccess => mPhysicalInventoryHardgoodDetailDataAccess.Value;

		/// <summary>
		/// Gets the receive from vendor data access.
		/// </summary>
		/// <value>The receive from vendor data access.</value>
		protected IReceiveFromVendorDataAccess ReceiveFromVendorDataAccess => mReceiveFromVendorDataAccess.Value;

		/// <summary>
		/// Gets the salesperson data access.
		/// </summary>
		/// <value>The salesperson data access.</value>
		protected ISalespersonDataAccess SalespersonDataAccess => mSalespersonDataAccess.Value;

		/// <summary>
		/// Gets the task template data access.
		/// </summary>
		/// <value>The task template data access.</value>
		protected ITaskTemplateDataAccess TaskTemplateDataAccess => mTaskTemplateDataAccess.Value;

		/// <summary>
		/// Gets the territory data access.
		/// </summary>
		/// <value>The territory data access.</value>
		protected ITerritoryDataAccess TerritoryDataAccess => mTerritoryDataAccess.Value;

		/// <summary>
		/// Gets the local settings.
		/// </summary>
		/// <value>The local settings.</value>
		protected ILocalSettings LocalSettings => mLocalSettings.Value;

		/// <summary>
		/// Gets the truck data access.
		/// </summary>
		/// <value>The truck data access.</value>
		protected ITruckDataAccess TruckDataAccess => mTruckDataAccess.Value;

		/// <summary>
		/// Initializes the database.
		/// </summary>
		public void InitializeDatabase()
		{
			// Setup of the local store is left entirely to the data access layer. This manager
			// adds no checks of its own, so a repeat call behaves however Initialize handles an
			// already existing store.
			DataAccess.Initialize();
		}

		/// <summary>
		/// Truncates the customer data.
		/// </summary>
		public void TruncateCustomerData()
		{
			// Customers and what is kept per customer go; reference data such as salespersons
			// stays, so customers can be downloaded again for the chosen salespersons.
			CustomerDataAccess.DeleteAll();
			CustomerArDocumentDataAccess.DeleteAll();
			CustomerAutoPayDataAccess.DeleteAll();
			CustomerContractsDataAccess.DeleteAll();
			CylinderBalanceSummaryDataAccess.DeleteAll();
			CylinderDataAccess.DeleteAll();
			OrderDataAccess.DeleteAll();
			OrderHistoryDataAccess.DeleteAll();
		}

		/// <summary>
		/// Truncates the local database.
		/// </summary>
		/// <param name="isAppReset">The is app reset.</param>
		public void TruncateDatabase(bool isAppReset)
		{
			// A reset and a selective clear take different paths. A reset rebuilds the whole store
			// and drops cached user configuration. A selective clear empties only the listed
			// tables and then writes configuration entries back.
			if (isAppReset)
			{
				// Destroy comes before InitializeDatabase so the store is recreated empty rather
				// than left missing. Any later data access on the device depends on it existing.
				DataAccess.Destroy();
				// This goes through the same InitializeDatabase used at startup, so a rebuilt
				// store gets the same setup as a fresh install.
				InitializeDatabase();
				// The cached user configuration is cleared after the rebuild so nothing from the
				// wiped store is served from memory. Callers that read it must handle null until
				// it is loaded again.
				StaticConfiguration.UserConfiguration = null;
			}
			else
			{
				// Only application entities whose Id contains the marker "_config!" are selected,
				// anywhere in the Id. For example, "printer_config!main" matches but
				// "printer_config" does not. Entities without the marker are not written back
				// after the deletes below.
				var configs = ApplicationDataAccess.SelectAllEntities().Where(entity => entity.Id.Contains("_config!"));

				// This is called before the table deletes so any customer-specific cleanup runs as
				// part of the same clear.
				TruncateCustomerData();

				// Besides the customer data, only these six tables are emptied. Inventory and the
				// other stores held by this class keep their rows on a selective clear.
				BranchDataAccess.DeleteAll();
				LocationDataAccess.DeleteAll();
				// The application table is emptied completely, including configuration rows. The
				// loop below puts back the entries selected by the filter.
				ApplicationDataAccess.DeleteAll();
				TruckDataAccess.DeleteAll();
				PhysicalInventoryHardgoodDataAccess.DeleteAll();
				PhysicalInventoryHardgoodDetailDataAccess.DeleteAll();

				// Each selected entry is inserted again under its original Id with its original
				// model. Ids and values stay unchanged for anything that looks them up by key. If
				// no Id contains the marker, nothing is inserted.
				foreach (var config in configs)
				{
					ApplicationDataAccess.Insert(config.Id, config.Model);
				}
			}
		}
	}
}
