/*
 * Serves Customer records from an unencrypted SQLite database through DataAccessBase, implementing
 * every IDataAccessBase<Customer> member explicitly as a one-line call to the same-named base
 * method. Two added queries split all records by IsProspect and then keep only those flagged
 * IsMyCustomer. The only state set here is the injected database, stored in the inherited Database
 * member.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class CustomerDataAccess : DataAccessBase<Customer, CustomerEntity>, ICustomerDataAccess
    {
        /// <summary>
        /// Sets nothing but the inherited Database member; no table is created or opened here.
        /// </summary>
        public CustomerDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        /// <summary>
        /// Returns a fresh CustomerEntity around the model, matching the entity type given as
        /// DataAccessBase's second type argument.
        /// </summary>
        public override CustomerEntity GetNewEntity(Customer model)
        {
            return new CustomerEntity(model);
        }

        /// <summary>
        /// Drops prospects, then keeps IsMyCustomer records: from A (prospect, mine), B (customer,
        /// mine) and C (customer, not mine) it returns only B, and an empty store yields an empty
        /// list.
        /// </summary>
        public List<Customer> SelectMyCustomers()
        {
            return _SelectAllCustomers().Where(customer => customer.IsMyCustomer).ToList();
        }
        /// <summary>
        /// The same A, B and C give only A here; each of these queries calls SelectAll again
        /// instead of sharing one read.
        /// </summary>
        public List<Customer> SelectMyProspects()
        {
            return _SelectAllProspects().Where(prospect => prospect.IsMyCustomer).ToList();
        }

        /// <summary>
        /// Since IsProspect is a bool, every record returned by SelectAll lands in exactly one of
        /// these two helper lists.
        /// </summary>
        private List<Customer> _SelectAllCustomers()
        {
            return SelectAll().Where(model => !model.IsProspect).ToList();
        }

        private List<Customer> _SelectAllProspects()
        {
            return SelectAll().Where(model => model.IsProspect).ToList();
        }

        /// <summary>
        /// From here each explicit member passes its arguments unchanged to the base and adds no
        /// checks, so null, empty or unknown ids behave as the base decides.
        /// </summary>
        void IDataAccessBase<Customer>.Delete(Guid id)
        {
            base.Delete(id);
        }

        void IDataAccessBase<Customer>.Delete(string id)
        {
            base.Delete(id);
        }

        void IDataAccessBase<Customer>.Delete(Customer model)
        {
            base.Delete(model);
        }

        void IDataAccessBase<Customer>.DeleteAll(List<Customer> modelList)
        {
            base.DeleteAll(modelList);
        }

        void IDataAccessBase<Customer>.DeleteByIndex(string secondaryId)
        {
            base.DeleteByIndex(secondaryId);
        }

        void IDataAccessBase<Customer>.DeleteByIndex(Guid secondaryId)
        {
            base.DeleteByIndex(secondaryId);
        }

        void IDataAccessBase<Customer>.DeleteByTertiaryIndex(string tertiaryId)
        {
            base.DeleteByTertiaryIndex(tertiaryId);
        }

        void IDataAccessBase<Customer>.DeleteByTertiaryIndex(Guid tertiaryId)
        {
            base.DeleteByTertiaryIndex(tertiaryId);
        }

        void IDataAccessBase<Customer>.InitializeCache()
        {
            base.InitializeCache();
        }

        /// <summary>
        /// Saves apply no IsProspect or IsMyCustomer rule; those flags are only read by the two
        /// queries above.
        /// </summary>
        void IDataAccessBase<Customer>.Save(Customer model)
        {
            base.Save(model);
        }

        void IDataAccessBase<Customer>.Save(List<Customer> modelList)
        {
            base.Save(modelList);
        }

        Customer IDataAccessBase<Customer>.Select(Guid id)
        {
            return base.Select(id);
        }

        Customer IDataAccessBase<Customer>.Select(string id)
        {
            return base.Select(id);
        }

        PaginatedResponse<Customer> IDataAccessBase<Customer>.Select(int pageNumber, string[] primaryKeys)
        {
            return base.Select(pageNumber, primaryKeys);
        }

        List<Customer> IDataAccessBase<Customer>.SelectAll()
        {
            return base.SelectAll();
        }

        PaginatedResponse<Customer> IDataAccessBase<Customer>.SelectAllAsPageByIndex(string secondaryId)
        {
            return base.SelectAllAsPageByIndex(secondaryId);
        }

        List<Customer> IDataAccessBase<Customer>.SelectByIndex(string secondaryId)
        {
            return base.SelectByIndex(secondaryId);
        }

        List<Customer> IDataAccessBase<Customer>.SelectByIndex(Guid secondaryId)
        {
            return base.SelectByIndex(secondaryId);
        }

        List<Customer> IDataAccessBase<Customer>.SelectByTertiaryIndex(string tertiaryId)
        {
            return base.SelectByTertiaryIndex(tertiaryId);
        }

        List<Customer> IDataAccessBase<Customer>.SelectByTertiaryIndex(Guid tertiaryId)
        {
            return base.SelectByTertiaryIndex(tertiaryId);
        }
    }
}
