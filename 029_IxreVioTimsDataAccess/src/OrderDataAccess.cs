/*
 * Persists Order models in a SQLite database by binding DataAccessBase to the Order and
 * OrderEntity pair and exposing it through IOrderDataAccess. The constructor stores the database,
 * and GetNewEntity converts each model to a new OrderEntity. The interface members are explicit
 * implementations that only forward to the inherited members of the same name. The one difference
 * in behavior comes from overriding IsCached to false, so any base-class path that consults that
 * flag treats Order data as not cached.
 */
using System;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class OrderDataAccess :
        DataAccessBase<Order, OrderEntity>,
        IOrderDataAccess
    {
        /// <summary>
        /// The database is assigned to the inherited property without validation, and the instance
        /// must be set before any forwarded call touches storage.
        /// </summary>
        public OrderDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        /// <summary>
        /// Expression-bodied override that always returns the constant false, whatever the base
        /// class would report by default.
        /// </summary>
        public override bool IsCached => false;

        /// <summary>
        /// Returns a freshly constructed OrderEntity wrapping the given model, with one new object
        /// per call.
        /// </summary>
        public override OrderEntity GetNewEntity(Order model)
        {
            return new OrderEntity(model);
        }


        ///<inheritdoc />
        void IDataAccessBase<Order>.Delete(Guid id)
        {
            // Overload resolution picks the inherited Guid Delete here, because an explicit
            // interface member is not visible by its simple name inside the class.
            Delete(id);
        }


        ///<inheritdoc />
        void IDataAccessBase<Order>.Delete(string id)
        {
            Delete(id);
        }


        ///<inheritdoc />
        void IDataAccessBase<Order>.Delete(Order model)
        {
            Delete(model);
        }


        ///<inheritdoc />
        void IDataAccessBase<Order>.DeleteAll(System.Collections.Generic.List<Order> modelList)
        {
            DeleteAll(modelList);
        }


        ///<inheritdoc />
        void IDataAccessBase<Order>.DeleteByIndex(string secondaryId)
        {
            DeleteByIndex(secondaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<Order>.DeleteByIndex(Guid secondaryId)
        {
            DeleteByIndex(secondaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<Order>.DeleteByTertiaryIndex(string tertiaryId)
        {
            DeleteByTertiaryIndex(tertiaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<Order>.DeleteByTertiaryIndex(Guid tertiaryId)
        {
            DeleteByTertiaryIndex(tertiaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<Order>.InitializeCache()
        {
            // This is still forwarded even though IsCached is false, so whether the inherited
            // method does any work with that flag is decided entirely in DataAccessBase.
            InitializeCache();
        }


        ///<inheritdoc />
        void IDataAccessBase<Order>.Save(Order model)
        {
            Save(model);
        }


        ///<inheritdoc />
        void IDataAccessBase<Order>.Save(System.Collections.Generic.List<Order> modelList)
        {
            Save(modelList);
        }


        ///<inheritdoc />
        Order IDataAccessBase<Order>.Select(Guid id)
        {
            return Select(id);
        }


        ///<inheritdoc />
        Order IDataAccessBase<Order>.Select(string id)
        {
            return Select(id);
        }


        ///<inheritdoc />
        MobileCore.Models.Pagination.PaginatedResponse<Order> IDataAccessBase<Order>.Select(int pageNumber, string[] primaryKeys)
        {
            // Paging arguments pass through untouched, so a zero, negative or oversized page
            // number is handled only by the inherited Select.
            return Select(pageNumber, primaryKeys);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<Order> IDataAccessBase<Order>.SelectAll()
        {
            return SelectAll();
        }


        ///<inheritdoc />
        MobileCore.Models.Pagination.PaginatedResponse<Order> IDataAccessBase<Order>.SelectAllAsPageByIndex(string secondaryId)
        {
            return SelectAllAsPageByIndex(secondaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<Order> IDataAccessBase<Order>.SelectByIndex(string secondaryId)
        {
            return SelectByIndex(secondaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<Order> IDataAccessBase<Order>.SelectByIndex(Guid secondaryId)
        {
            return SelectByIndex(secondaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<Order> IDataAccessBase<Order>.SelectByTertiaryIndex(string tertiaryId)
        {
            return SelectByTertiaryIndex(tertiaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<Order> IDataAccessBase<Order>.SelectByTertiaryIndex(Guid tertiaryId)
        {
            return SelectByTertiaryIndex(tertiaryId);
        }
    }
}
