/*
 * Gives SQLite-backed access to OrderHistory models through IOrderHistoryDataAccess by inheriting
 * all storage logic from DataAccessBase<OrderHistory, OrderHistoryEntity>. A caller hands in the
 * database once through the constructor. After that, each interface call is an explicit
 * implementation that forwards to the matching inherited overload, and the base class turns models
 * into rows through GetNewEntity. The class adds no fields, no validation and no cache override,
 * so IsCached keeps its base-class value.
 */
using System;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class OrderHistoryDataAccess :
        DataAccessBase<OrderHistory, OrderHistoryEntity>,
        IOrderHistoryDataAccess
    {
        /// <summary>
        /// The supplied database instance is stored on the inherited Database property as it is; a
        /// null is not rejected at this point.
        /// </summary>
        public OrderHistoryDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        /// <summary>
        /// Wraps the model in a new OrderHistoryEntity on each call; the entity's constructor
        /// decides which model values it takes over.
        /// </summary>
        public override OrderHistoryEntity GetNewEntity(OrderHistory model)
        {
            return new OrderHistoryEntity(model);
        }


        ///<inheritdoc />
        void IDataAccessBase<OrderHistory>.Delete(Guid id)
        {
            // The call binds to the inherited Delete(Guid), since the explicit member cannot be
            // named unqualified; the string and model overloads below follow the same rule.
            Delete(id);
        }


        ///<inheritdoc />
        void IDataAccessBase<OrderHistory>.Delete(string id)
        {
            Delete(id);
        }


        ///<inheritdoc />
        void IDataAccessBase<OrderHistory>.Delete(OrderHistory model)
        {
            Delete(model);
        }


        ///<inheritdoc />
        void IDataAccessBase<OrderHistory>.DeleteAll(System.Collections.Generic.List<OrderHistory> modelList)
        {
            // The caller's list object itself is passed on, so an empty or null list reaches the
            // inherited DeleteAll exactly as it was given.
            DeleteAll(modelList);
        }


        ///<inheritdoc />
        void IDataAccessBase<OrderHistory>.DeleteByIndex(string secondaryId)
        {
            DeleteByIndex(secondaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<OrderHistory>.DeleteByIndex(Guid secondaryId)
        {
            DeleteByIndex(secondaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<OrderHistory>.DeleteByTertiaryIndex(string tertiaryId)
        {
            DeleteByTertiaryIndex(tertiaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<OrderHistory>.DeleteByTertiaryIndex(Guid tertiaryId)
        {
            DeleteByTertiaryIndex(tertiaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<OrderHistory>.InitializeCache()
        {
            // With IsCached not overridden here, cache initialization runs under the base class's
            // own setting.
            InitializeCache();
        }


        ///<inheritdoc />
        void IDataAccessBase<OrderHistory>.Save(OrderHistory model)
        {
            Save(model);
        }


        ///<inheritdoc />
        void IDataAccessBase<OrderHistory>.Save(System.Collections.Generic.List<OrderHistory> modelList)
        {
            Save(modelList);
        }


        ///<inheritdoc />
        OrderHistory IDataAccessBase<OrderHistory>.Select(Guid id)
        {
            return Select(id);
        }


        ///<inheritdoc />
        OrderHistory IDataAccessBase<OrderHistory>.Select(string id)
        {
            return Select(id);
        }


        ///<inheritdoc />
        MobileCore.Models.Pagination.PaginatedResponse<OrderHistory> IDataAccessBase<OrderHistory>.Select(int pageNumber, string[] primaryKeys)
        {
            // Forwards page number and primary keys unchanged and returns the inherited
            // PaginatedResponse object directly.
            return Select(pageNumber, primaryKeys);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<OrderHistory> IDataAccessBase<OrderHistory>.SelectAll()
        {
            return SelectAll();
        }


        ///<inheritdoc />
        MobileCore.Models.Pagination.PaginatedResponse<OrderHistory> IDataAccessBase<OrderHistory>.SelectAllAsPageByIndex(string secondaryId)
        {
            // Only a string form of this paged index query is forwarded here, so a Guid key has to
            // be turned into text before this call.
            return SelectAllAsPageByIndex(secondaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<OrderHistory> IDataAccessBase<OrderHistory>.SelectByIndex(string secondaryId)
        {
            return SelectByIndex(secondaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<OrderHistory> IDataAccessBase<OrderHistory>.SelectByIndex(Guid secondaryId)
        {
            return SelectByIndex(secondaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<OrderHistory> IDataAccessBase<OrderHistory>.SelectByTertiaryIndex(string tertiaryId)
        {
            return SelectByTertiaryIndex(tertiaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<OrderHistory> IDataAccessBase<OrderHistory>.SelectByTertiaryIndex(Guid tertiaryId)
        {
            return SelectByTertiaryIndex(tertiaryId);
        }
    }
}
