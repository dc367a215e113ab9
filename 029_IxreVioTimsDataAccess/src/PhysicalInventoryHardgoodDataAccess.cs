/*
 * Handles SQLite storage of PhysicalInventoryHardgood models by specializing DataAccessBase with
 * PhysicalInventoryHardgoodEntity as the stored row type. The constructor sets the shared Database
 * property, and GetNewEntity is the conversion step from model to entity. All
 * IDataAccessBase<PhysicalInventoryHardgood> members are explicit forwarders, each calling the
 * inherited method with the same name and arguments and returning its result unchanged. Because
 * nothing else is overridden, caching, paging and index lookups behave exactly as DataAccessBase
 * defines them.
 */
using System;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class PhysicalInventoryHardgoodDataAccess :
        DataAccessBase<PhysicalInventoryHardgood, PhysicalInventoryHardgoodEntity>,
        IPhysicalInventoryHardgoodDataAccess
    {
        /// <summary>
        /// Stores the database on the inherited property without a null check, and nothing else is
        /// initialized here.
        /// </summary>
        public PhysicalInventoryHardgoodDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        /// <summary>
        /// Produces a new PhysicalInventoryHardgoodEntity from the model on every call, and the
        /// entity's constructor performs the actual mapping.
        /// </summary>
        public override PhysicalInventoryHardgoodEntity GetNewEntity(PhysicalInventoryHardgood model)
        {
            return new PhysicalInventoryHardgoodEntity(model);
        }


        ///<inheritdoc />
        void IDataAccessBase<PhysicalInventoryHardgood>.Delete(Guid id)
        {
            // The unqualified name resolves to the inherited Guid overload and not to this
            // explicit member, which is what stops the forwarder from calling itself.
            Delete(id);
        }


        ///<inheritdoc />
        void IDataAccessBase<PhysicalInventoryHardgood>.Delete(string id)
        {
            Delete(id);
        }


        ///<inheritdoc />
        void IDataAccessBase<PhysicalInventoryHardgood>.Delete(PhysicalInventoryHardgood model)
        {
            Delete(model);
        }


        ///<inheritdoc />
        void IDataAccessBase<PhysicalInventoryHardgood>.DeleteAll(System.Collections.Generic.List<PhysicalInventoryHardgood> modelList)
        {
            // Hands on the caller's list reference unchanged, and empty or null lists are left for
            // the inherited DeleteAll to deal with.
            DeleteAll(modelList);
        }


        ///<inheritdoc />
        void IDataAccessBase<PhysicalInventoryHardgood>.DeleteByIndex(string secondaryId)
        {
            // Deletes by the secondary index; the string and Guid forms are kept as separate
            // forwarders and are chosen by the argument's static type.
            DeleteByIndex(secondaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<PhysicalInventoryHardgood>.DeleteByIndex(Guid secondaryId)
        {
            DeleteByIndex(secondaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<PhysicalInventoryHardgood>.DeleteByTertiaryIndex(string tertiaryId)
        {
            // The tertiary-index delete follows the same string and Guid split as the secondary
            // index, each form going to its own inherited overload.
            DeleteByTertiaryIndex(tertiaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<PhysicalInventoryHardgood>.DeleteByTertiaryIndex(Guid tertiaryId)
        {
            DeleteByTertiaryIndex(tertiaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<PhysicalInventoryHardgood>.InitializeCache()
        {
            // IsCached is left at its base value in this class, so cache setup follows the base
            // class's default.
            InitializeCache();
        }


        ///<inheritdoc />
        void IDataAccessBase<PhysicalInventoryHardgood>.Save(PhysicalInventoryHardgood model)
        {
            Save(model);
        }


        ///<inheritdoc />
        void IDataAccessBase<PhysicalInventoryHardgood>.Save(System.Collections.Generic.List<PhysicalInventoryHardgood> modelList)
        {
            // The list overload of Save is picked by the List parameter type, which keeps it apart
            // from the single-model Save above.
            Save(modelList);
        }


        ///<inheritdoc />
        PhysicalInventoryHardgood IDataAccessBase<PhysicalInventoryHardgood>.Select(Guid id)
        {
            return Select(id);
        }


        ///<inheritdoc />
        PhysicalInventoryHardgood IDataAccessBase<PhysicalInventoryHardgood>.Select(string id)
        {
            return Select(id);
        }


        ///<inheritdoc />
        MobileCore.Models.Pagination.PaginatedResponse<PhysicalInventoryHardgood> IDataAccessBase<PhysicalInventoryHardgood>.Select(int pageNumber, string[] primaryKeys)
        {
            // Page number and key array reach the inherited Select without any range or null check
            // at this layer.
            return Select(pageNumber, primaryKeys);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<PhysicalInventoryHardgood> IDataAccessBase<PhysicalInventoryHardgood>.SelectAll()
        {
            return SelectAll();
        }


        ///<inheritdoc />
        MobileCore.Models.Pagination.PaginatedResponse<PhysicalInventoryHardgood> IDataAccessBase<PhysicalInventoryHardgood>.SelectAllAsPageByIndex(string secondaryId)
        {
            // This paged index query takes only a string key here, and its PaginatedResponse is
            // returned exactly as the base class builds it.
            return SelectAllAsPageByIndex(secondaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<PhysicalInventoryHardgood> IDataAccessBase<PhysicalInventoryHardgood>.SelectByIndex(string secondaryId)
        {
            return SelectByIndex(secondaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<PhysicalInventoryHardgood> IDataAccessBase<PhysicalInventoryHardgood>.SelectByIndex(Guid secondaryId)
        {
            return SelectByIndex(secondaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<PhysicalInventoryHardgood> IDataAccessBase<PhysicalInventoryHardgood>.SelectByTertiaryIndex(string tertiaryId)
        {
            return SelectByTertiaryIndex(tertiaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<PhysicalInventoryHardgood> IDataAccessBase<PhysicalInventoryHardgood>.SelectByTertiaryIndex(Guid tertiaryId)
        {
            // The Guid tertiary lookup returns the inherited result list directly; an empty match
            // comes back however the base class represents it.
            return SelectByTertiaryIndex(tertiaryId);
        }
    }
}
