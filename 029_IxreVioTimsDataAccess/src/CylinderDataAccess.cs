/*
 * Provides storage for the core Cylinder model by pairing it with CylinderEntity in DataAccessBase
 * and exposing each IDataAccessBase member as an explicit pass-through to the base. The model type
 * is written MobileCore.Core.Cylinder throughout rather than by its short name, and no Tims model
 * namespace is imported. Like the other stores, it keeps only the injected unencrypted database,
 * in the inherited Database member.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;

namespace IxreVio.Tims.DataAccess
{
    public class CylinderDataAccess : DataAccessBase<MobileCore.Core.Cylinder, CylinderEntity>, ICylinderDataAccess
    {
        /// <summary>
        /// Only the inherited Database member is set; no table creation happens in this
        /// constructor.
        /// </summary>
        public CylinderDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        /// <summary>
        /// Wraps the core Cylinder in a CylinderEntity, the entity type fixed by the class's second
        /// generic argument.
        /// </summary>
        public override CylinderEntity GetNewEntity(MobileCore.Core.Cylinder model)
        {
            return new CylinderEntity(model);
        }

        /// <summary>
        /// The two id forms, Guid and string, stay separate all the way to the base; no conversion
        /// between them happens here.
        /// </summary>
        void IDataAccessBase<MobileCore.Core.Cylinder>.Delete(Guid id)
        {
            base.Delete(id);
        }

        void IDataAccessBase<MobileCore.Core.Cylinder>.Delete(string id)
        {
            base.Delete(id);
        }

        void IDataAccessBase<MobileCore.Core.Cylinder>.Delete(MobileCore.Core.Cylinder model)
        {
            base.Delete(model);
        }

        /// <summary>
        /// List deletes hand the whole list to the base DeleteAll in one call rather than looping
        /// over Delete here.
        /// </summary>
        void IDataAccessBase<MobileCore.Core.Cylinder>.DeleteAll(List<MobileCore.Core.Cylinder> modelList)
        {
            base.DeleteAll(modelList);
        }

        void IDataAccessBase<MobileCore.Core.Cylinder>.DeleteByIndex(string secondaryId)
        {
            base.DeleteByIndex(secondaryId);
        }

        void IDataAccessBase<MobileCore.Core.Cylinder>.DeleteByIndex(Guid secondaryId)
        {
            base.DeleteByIndex(secondaryId);
        }

        /// <summary>
        /// Tertiary-id deletes go only to DeleteByTertiaryIndex, never to the secondary
        /// DeleteByIndex.
        /// </summary>
        void IDataAccessBase<MobileCore.Core.Cylinder>.DeleteByTertiaryIndex(string tertiaryId)
        {
            base.DeleteByTertiaryIndex(tertiaryId);
        }

        void IDataAccessBase<MobileCore.Core.Cylinder>.DeleteByTertiaryIndex(Guid tertiaryId)
        {
            base.DeleteByTertiaryIndex(tertiaryId);
        }

        void IDataAccessBase<MobileCore.Core.Cylinder>.InitializeCache()
        {
            base.InitializeCache();
        }

        /// <summary>
        /// Saving adds nothing cylinder-specific; single models and lists go straight to the base
        /// Save overloads.
        /// </summary>
        void IDataAccessBase<MobileCore.Core.Cylinder>.Save(MobileCore.Core.Cylinder model)
        {
            base.Save(model);
        }

        void IDataAccessBase<MobileCore.Core.Cylinder>.Save(List<MobileCore.Core.Cylinder> modelList)
        {
            base.Save(modelList);
        }

        MobileCore.Core.Cylinder IDataAccessBase<MobileCore.Core.Cylinder>.Select(Guid id)
        {
            return base.Select(id);
        }

        MobileCore.Core.Cylinder IDataAccessBase<MobileCore.Core.Cylinder>.Select(string id)
        {
            return base.Select(id);
        }

        /// <summary>
        /// Page number and primary-key array reach the base untouched; paging is worked out there.
        /// </summary>
        PaginatedResponse<MobileCore.Core.Cylinder> IDataAccessBase<MobileCore.Core.Cylinder>.Select(int pageNumber,
            string[] primaryKeys)
        {
            return base.Select(pageNumber, primaryKeys);
        }

        List<MobileCore.Core.Cylinder> IDataAccessBase<MobileCore.Core.Cylinder>.SelectAll()
        {
            return base.SelectAll();
        }

        /// <summary>
        /// Only a string secondary key is accepted for the paged lookup; there is no Guid form.
        /// </summary>
        PaginatedResponse<MobileCore.Core.Cylinder> IDataAccessBase<MobileCore.Core.Cylinder>.SelectAllAsPageByIndex(string secondaryId)
        {
            return base.SelectAllAsPageByIndex(secondaryId);
        }

        List<MobileCore.Core.Cylinder> IDataAccessBase<MobileCore.Core.Cylinder>.SelectByIndex(string secondaryId)
        {
            return base.SelectByIndex(secondaryId);
        }

        List<MobileCore.Core.Cylinder> IDataAccessBase<MobileCore.Core.Cylinder>.SelectByIndex(Guid secondaryId)
        {
            return base.SelectByIndex(secondaryId);
        }

        List<MobileCore.Core.Cylinder> IDataAccessBase<MobileCore.Core.Cylinder>.SelectByTertiaryIndex(string tertiaryId)
        {
            return base.SelectByTertiaryIndex(tertiaryId);
        }

        List<MobileCore.Core.Cylinder> IDataAccessBase<MobileCore.Core.Cylinder>.SelectByTertiaryIndex(Guid tertiaryId)
        {
            return base.SelectByTertiaryIndex(tertiaryId);
        }
    }
}
