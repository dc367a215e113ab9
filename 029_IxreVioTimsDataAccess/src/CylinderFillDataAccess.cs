/*
 * Stores CylinderFill records through DataAccessBase, pairing the model with CylinderFillEntity
 * and exposing each IDataAccessBase<CylinderFill> member as an explicit call that forwards its
 * arguments to the base. No queries beyond the interface are added, so the base decides all
 * behaviour, including how empty or missing keys are handled.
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
    public class CylinderFillDataAccess : DataAccessBase<CylinderFill, CylinderFillEntity>, ICylinderFillDataAccess
    {
        /// <summary>
        /// Keeps the injected unencrypted database in the inherited Database member and does
        /// nothing more.
        /// </summary>
        public CylinderFillDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        /// <summary>
        /// Returns a new CylinderFillEntity for the model, matching the entity type named in the
        /// base class's generic arguments.
        /// </summary>
        public override CylinderFillEntity GetNewEntity(CylinderFill model)
        {
            return new CylinderFillEntity(model);
        }

        void IDataAccessBase<CylinderFill>.Delete(Guid id)
        {
            base.Delete(id);
        }

        void IDataAccessBase<CylinderFill>.Delete(string id)
        {
            base.Delete(id);
        }

        /// <summary>
        /// Deleting by model passes the whole object to the base rather than extracting its id
        /// here.
        /// </summary>
        void IDataAccessBase<CylinderFill>.Delete(CylinderFill model)
        {
            base.Delete(model);
        }

        void IDataAccessBase<CylinderFill>.DeleteAll(List<CylinderFill> modelList)
        {
            base.DeleteAll(modelList);
        }

        /// <summary>
        /// Secondary and tertiary index deletes each keep string and Guid forms, four calls in all,
        /// each routed to its own base method.
        /// </summary>
        void IDataAccessBase<CylinderFill>.DeleteByIndex(string secondaryId)
        {
            base.DeleteByIndex(secondaryId);
        }

        void IDataAccessBase<CylinderFill>.DeleteByIndex(Guid secondaryId)
        {
            base.DeleteByIndex(secondaryId);
        }

        void IDataAccessBase<CylinderFill>.DeleteByTertiaryIndex(string tertiaryId)
        {
            base.DeleteByTertiaryIndex(tertiaryId);
        }

        void IDataAccessBase<CylinderFill>.DeleteByTertiaryIndex(Guid tertiaryId)
        {
            base.DeleteByTertiaryIndex(tertiaryId);
        }

        /// <summary>
        /// No setup of its own wraps the base cache initialisation.
        /// </summary>
        void IDataAccessBase<CylinderFill>.InitializeCache()
        {
            base.InitializeCache();
        }

        void IDataAccessBase<CylinderFill>.Save(CylinderFill model)
        {
            base.Save(model);
        }

        void IDataAccessBase<CylinderFill>.Save(List<CylinderFill> modelList)
        {
            base.Save(modelList);
        }

        /// <summary>
        /// Single-record reads forward the Guid or string id as given and return whatever the base
        /// returns.
        /// </summary>
        CylinderFill IDataAccessBase<CylinderFill>.Select(Guid id)
        {
            return base.Select(id);
        }

        CylinderFill IDataAccessBase<CylinderFill>.Select(string id)
        {
            return base.Select(id);
        }

        PaginatedResponse<CylinderFill> IDataAccessBase<CylinderFill>.Select(int pageNumber, string[] primaryKeys)
        {
            return base.Select(pageNumber, primaryKeys);
        }

        List<CylinderFill> IDataAccessBase<CylinderFill>.SelectAll()
        {
            return base.SelectAll();
        }

        /// <summary>
        /// The paged index lookup exists only with a string key, unlike SelectByIndex, which also
        /// takes a Guid.
        /// </summary>
        PaginatedResponse<CylinderFill> IDataAccessBase<CylinderFill>.SelectAllAsPageByIndex(string secondaryId)
        {
            return base.SelectAllAsPageByIndex(secondaryId);
        }

        List<CylinderFill> IDataAccessBase<CylinderFill>.SelectByIndex(string secondaryId)
        {
            return base.SelectByIndex(secondaryId);
        }

        List<CylinderFill> IDataAccessBase<CylinderFill>.SelectByIndex(Guid secondaryId)
        {
            return base.SelectByIndex(secondaryId);
        }

        List<CylinderFill> IDataAccessBase<CylinderFill>.SelectByTertiaryIndex(string tertiaryId)
        {
            return base.SelectByTertiaryIndex(tertiaryId);
        }

        List<CylinderFill> IDataAccessBase<CylinderFill>.SelectByTertiaryIndex(Guid tertiaryId)
        {
            return base.SelectByTertiaryIndex(tertiaryId);
        }
    }
}
