/*
 * Gives Territory records their storage in an unencrypted SQLite database by building on the
 * shared DataAccessBase logic. The constructor stores the database handle, and GetNewEntity wraps
 * each Territory in a TerritoryEntity row object. Every IDataAccessBase<Territory> member is then
 * implemented explicitly and forwards straight to the matching base method, so save, select,
 * paging and delete calls made through the interface run the inherited code with the same
 * arguments.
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
	public class TerritoryDataAccess : DataAccessBase<Territory, TerritoryEntity>, ITerritoryDataAccess
	{
		/// <summary>
		/// The handle is assigned to the inherited Database property with no null check, so
		/// whatever the caller passes is kept as given.
		/// </summary>
		public TerritoryDataAccess(ISqliteDatabaseUnencrypted database)
		{
			Database = database;
		}

		/// <summary>
		/// Builds a fresh TerritoryEntity from the model each time, so two calls with the same
		/// Territory give two separate entity objects.
		/// </summary>
		public override TerritoryEntity GetNewEntity(Territory model)
		{
			return new TerritoryEntity(model);
		}

		/// <summary>
		/// Because these members are explicit, they can only be called through an
		/// IDataAccessBase&lt;Territory&gt; reference. Using base pins each one to the inherited
		/// implementation, so a later member hidden on this class with the same signature would not
		/// change what interface callers get.
		/// </summary>
		void IDataAccessBase<Territory>.Delete(Guid id)
		{
			base.Delete(id);
		}

		void IDataAccessBase<Territory>.Delete(string id)
		{
			base.Delete(id);
		}

		void IDataAccessBase<Territory>.Delete(Territory model)
		{
			base.Delete(model);
		}

		void IDataAccessBase<Territory>.DeleteAll(List<Territory> modelList)
		{
			base.DeleteAll(modelList);
		}

		void IDataAccessBase<Territory>.DeleteByIndex(string secondaryId)
		{
			base.DeleteByIndex(secondaryId);
		}

		void IDataAccessBase<Territory>.DeleteByIndex(Guid secondaryId)
		{
			base.DeleteByIndex(secondaryId);
		}

		void IDataAccessBase<Territory>.DeleteByTertiaryIndex(string tertiaryId)
		{
			base.DeleteByTertiaryIndex(tertiaryId);
		}

		void IDataAccessBase<Territory>.DeleteByTertiaryIndex(Guid tertiaryId)
		{
			base.DeleteByTertiaryIndex(tertiaryId);
		}

		void IDataAccessBase<Territory>.InitializeCache()
		{
			base.InitializeCache();
		}

		void IDataAccessBase<Territory>.Save(Territory model)
		{
			base.Save(model);
		}

		void IDataAccessBase<Territory>.Save(List<Territory> modelList)
		{
			base.Save(modelList);
		}

		Territory IDataAccessBase<Territory>.Select(Guid id)
		{
			return base.Select(id);
		}

		Territory IDataAccessBase<Territory>.Select(string id)
		{
			return base.Select(id);
		}

		/// <summary>
		/// The page number and key array are passed on unchanged, so paging rules and the handling
		/// of a null or empty key array depend only on the base method.
		/// </summary>
		PaginatedResponse<Territory> IDataAccessBase<Territory>.Select(int pageNumber, string[] primaryKeys)
		{
			return base.Select(pageNumber, primaryKeys);
		}

		List<Territory> IDataAccessBase<Territory>.SelectAll()
		{
			return base.SelectAll();
		}

		PaginatedResponse<Territory> IDataAccessBase<Territory>.SelectAllAsPageByIndex(string secondaryId)
		{
			return base.SelectAllAsPageByIndex(secondaryId);
		}

		List<Territory> IDataAccessBase<Territory>.SelectByIndex(string secondaryId)
		{
			return base.SelectByIndex(secondaryId);
		}

		List<Territory> IDataAccessBase<Territory>.SelectByIndex(Guid secondaryId)
		{
			return base.SelectByIndex(secondaryId);
		}

		List<Territory> IDataAccessBase<Territory>.SelectByTertiaryIndex(string tertiaryId)
		{
			return base.SelectByTertiaryIndex(tertiaryId);
		}

		List<Territory> IDataAccessBase<Territory>.SelectByTertiaryIndex(Guid tertiaryId)
		{
			return base.SelectByTertiaryIndex(tertiaryId);
		}
	}
}
