/*
 * Gives CylinderBalanceSummary records SQLite storage by deriving from DataAccessBase and
 * supplying the entity factory. Every IDataAccessBase member is implemented explicitly as a direct
 * call to the matching base method with the same arguments. No query or rule of its own is added,
 * so all reading, writing, indexing and paging behaviour comes from the base. The injected
 * unencrypted database, kept in the inherited Database member, is the only state set here.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class CylinderBalanceSummaryDataAccess : DataAccessBase<CylinderBalanceSummary, CylinderBalanceSummaryEntity>,
        ICylinderBalanceSummaryDataAccess
    {
        /// <summary>
        /// Assigns only the inherited Database member and performs no other setup.
        /// </summary>
        public CylinderBalanceSummaryDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        /// <summary>
        /// Creates the CylinderBalanceSummaryEntity wrapper for a model, the entity type fixed by
        /// the class's second generic argument.
        /// </summary>
        public override CylinderBalanceSummaryEntity GetNewEntity(CylinderBalanceSummary model)
        {
            return new CylinderBalanceSummaryEntity(model);
        }

        /// <summary>
        /// Guid, string and model deletes each reach the base overload of the same shape, chosen by
        /// the argument's compile-time type.
        /// </summary>
        void IDataAccessBase<CylinderBalanceSummary>.Delete(Guid id)
        {
            base.Delete(id);
        }

        void IDataAccessBase<CylinderBalanceSummary>.Delete(string id)
        {
            base.Delete(id);
        }

        void IDataAccessBase<CylinderBalanceSummary>.Delete(CylinderBalanceSummary model)
        {
            base.Delete(model);
        }

        void IDataAccessBase<CylinderBalanceSummary>.DeleteAll(List<CylinderBalanceSummary> modelList)
        {
            base.DeleteAll(modelList);
        }

        /// <summary>
        /// Secondary-index calls go only to DeleteByIndex and tertiary ones only to
        /// DeleteByTertiaryIndex; the two are never mixed.
        /// </summary>
        void IDataAccessBase<CylinderBalanceSummary>.DeleteByIndex(string secondaryId)
        {
            base.DeleteByIndex(secondaryId);
        }

        void IDataAccessBase<CylinderBalanceSummary>.DeleteByIndex(Guid secondaryId)
        {
            base.DeleteByIndex(secondaryId);
        }

        void IDataAccessBase<CylinderBalanceSummary>.DeleteByTertiaryIndex(string tertiaryId)
        {
            base.DeleteByTertiaryIndex(tertiaryId);
        }

        void IDataAccessBase<CylinderBalanceSummary>.DeleteByTertiaryIndex(Guid tertiaryId)
        {
            base.DeleteByTertiaryIndex(tertiaryId);
        }

        /// <summary>
        /// Cache setup is left entirely to the base; nothing type-specific runs first.
        /// </summary>
        void IDataAccessBase<CylinderBalanceSummary>.InitializeCache()
        {
            base.InitializeCache();
        }

        void IDataAccessBase<CylinderBalanceSummary>.Save(CylinderBalanceSummary model)
        {
            base.Save(model);
        }

        void IDataAccessBase<CylinderBalanceSummary>.Save(List<CylinderBalanceSummary> modelList)
        {
            base.Save(modelList);
        }

        CylinderBalanceSummary IDataAccessBase<CylinderBalanceSummary>.Select(Guid id)
        {
            return base.Select(id);
        }

        CylinderBalanceSummary IDataAccessBase<CylinderBalanceSummary>.Select(string id)
        {
            return base.Select(id);
        }

        /// <summary>
        /// Page number and key array are passed through unchanged, so page size and ordering come
        /// from the base.
        /// </summary>
        PaginatedResponse<CylinderBalanceSummary> IDataAccessBase<CylinderBalanceSummary>.Select(int pageNumber,
            string[] primaryKeys)
        {
            return base.Select(pageNumber, primaryKeys);
        }

        List<CylinderBalanceSummary> IDataAccessBase<CylinderBalanceSummary>.SelectAll()
        {
            return base.SelectAll();
        }

        /// <summary>
        /// The paged index lookup takes only a string key; unlike SelectByIndex, it has no Guid
        /// overload.
        /// </summary>
        PaginatedResponse<CylinderBalanceSummary> IDataAccessBase<CylinderBalanceSummary>.SelectAllAsPageByIndex(string secondaryId)
        {
            return base.SelectAllAsPageByIndex(secondaryId);
        }

        List<CylinderBalanceSummary> IDataAccessBase<CylinderBalanceSummary>.SelectByIndex(string secondaryId)
        {
            return base.SelectByIndex(secondaryId);
        }

        List<CylinderBalanceSummary> IDataAccessBase<CylinderBalanceSummary>.SelectByIndex(Guid secondaryId)
        {
            return base.SelectByIndex(secondaryId);
        }

        /// <summary>
        /// Tertiary lookups mirror the secondary ones, with the string and Guid forms both
        /// forwarded.
        /// </summary>
        List<CylinderBalanceSummary> IDataAccessBase<CylinderBalanceSummary>.SelectByTertiaryIndex(string tertiaryId)
        {
            return base.SelectByTertiaryIndex(tertiaryId);
        }

        List<CylinderBalanceSummary> IDataAccessBase<CylinderBalanceSummary>.SelectByTertiaryIndex(Guid tertiaryId)
        {
            return base.SelectByTertiaryIndex(tertiaryId);
        }
    }
}
