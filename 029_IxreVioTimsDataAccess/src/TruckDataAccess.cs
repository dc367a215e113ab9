/*
 * Gives Truck records their storage in an unencrypted SQLite database through DataAccessBase, in
 * the same pattern as the territory access class. The constructor stores the database handle, and
 * GetNewEntity turns each Truck into a TruckEntity. IsCached is overridden to return false, and
 * every IDataAccessBase<Truck> member is an explicit implementation that passes its arguments
 * unchanged to the base method of the same name.
 */
using System;
using System.Collections.Generic;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.MobileCore.Interfaces.Sqlite;

namespace IxreVio.Tims.DataAccess
{
	public class TruckDataAccess : DataAccessBase<Truck, TruckEntity>, ITruckDataAccess
	{
		public TruckDataAccess(ISqliteDatabaseUnencrypted database)
		{
			// The handle goes into the inherited Database property unchecked, so a null argument
			// is stored as is.
			Database = database;
		}

		/// <summary>
		/// Always false for trucks, while the territory class keeps whatever value the base class
		/// supplies, so the two types can differ in how the base treats caching.
		/// </summary>
		public override bool IsCached => false;

		public override TruckEntity GetNewEntity(Truck model)
		{
			return new TruckEntity(model);
		}

		/// <summary>
		/// These explicit implementations are only reachable through an
		/// IDataAccessBase&lt;Truck&gt; reference, and each one calls the base member directly.
		/// </summary>
		void IDataAccessBase<Truck>.Delete(Guid id)
		{
			base.Delete(id);
		}

		void IDataAccessBase<Truck>.Delete(string id)
		{
			base.Delete(id);
		}

		void IDataAccessBase<Truck>.Delete(Truck model)
		{
			base.Delete(model);
		}

		void IDataAccessBase<Truck>.DeleteAll(List<Truck> modelList)
		{
			base.DeleteAll(modelList);
		}

		void IDataAccessBase<Truck>.DeleteByIndex(string secondaryId)
		{
			base.DeleteByIndex(secondaryId);
		}

		void IDataAccessBase<Truck>.DeleteByIndex(Guid secondaryId)
		{
			base.DeleteByIndex(secondaryId);
		}

		void IDataAccessBase<Truck>.DeleteByTertiaryIndex(string tertiaryId)
		{
			base.DeleteByTertiaryIndex(tertiaryId);
		}

		void IDataAccessBase<Truck>.DeleteByTertiaryIndex(Guid tertiaryId)
		{
			base.DeleteByTertiaryIndex(tertiaryId);
		}

		void IDataAccessBase<Truck>.InitializeCache()
		{
			// This is still forwarded even though IsCached is false, so any effect that flag has
			// on cache setup is decided inside the base method.
			base.InitializeCache();
		}

		void IDataAccessBase<Truck>.Save(Truck model)
		{
			base.Save(model);
		}

		void IDataAccessBase<Truck>.Save(List<Truck> modelList)
		{
			base.Save(modelList);
		}

		Truck IDataAccessBase<Truck>.Select(Guid id)
		{
			return base.Select(id);
		}

		Truck IDataAccessBase<Truck>.Select(string id)
		{
			return base.Select(id);
		}

		PaginatedResponse<Truck> IDataAccessBase<Truck>.Select(int pageNumber, string[] primaryKeys)
		{
			return base.Select(pageNumber, primaryKeys);
		}

		List<Truck> IDataAccessBase<Truck>.SelectAll()
		{
			return base.SelectAll();
		}

		PaginatedResponse<Truck> IDataAccessBase<Truck>.SelectAllAsPageByIndex(string secondaryId)
		{
			return base.SelectAllAsPageByIndex(secondaryId);
		}

		List<Truck> IDataAccessBase<Truck>.SelectByIndex(string secondaryId)
		{
			return base.SelectByIndex(secondaryId);
		}

		List<Truck> IDataAccessBase<Truck>.SelectByIndex(Guid secondaryId)
		{
			return base.SelectByIndex(secondaryId);
		}

		List<Truck> IDataAccessBase<Truck>.SelectByTertiaryIndex(string tertiaryId)
		{
			return base.SelectByTertiaryIndex(tertiaryId);
		}

		List<Truck> IDataAccessBase<Truck>.SelectByTertiaryIndex(Guid tertiaryId)
		{
			return base.SelectByTertiaryIndex(tertiaryId);
		}
	}
}
