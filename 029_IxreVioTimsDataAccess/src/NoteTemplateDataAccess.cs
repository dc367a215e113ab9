/*
 * Stores and reads NoteTemplate models in a SQLite database by specializing the generic
 * DataAccessBase for the NoteTemplate and NoteTemplateEntity pair. The constructor gives the
 * database to the inherited Database property. GetNewEntity supplies the model-to-entity
 * conversion. Every IDataAccessBase<NoteTemplate> member here is an explicit interface method that
 * passes its arguments unchanged to the inherited method of the same name and returns that
 * method's result. Apart from what the base class holds, the class keeps no state of its own, and
 * it leaves IsCached at whatever the base class defines.
 */
using System;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;


namespace IxreVio.Tims.DataAccess
{


    /// <summary>
    /// The forwarders below are explicit implementations, so they are reached only through an
    /// interface reference; a call made on the class type itself binds straight to the inherited
    /// members and never passes through them.
    /// </summary>
    public class NoteTemplateDataAccess :
        DataAccessBase<NoteTemplate, NoteTemplateEntity>,
        INoteTemplateDataAccess
    {


        /// <summary>
        /// There is no null check here, so a null argument is stored as it is and any failure shows
        /// up only when the inherited members use Database.
        /// </summary>
        public NoteTemplateDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }


        /// <summary>
        /// Each call builds a new NoteTemplateEntity from the model through the entity's
        /// constructor, and no instance is reused between calls.
        /// </summary>
        public override NoteTemplateEntity GetNewEntity(NoteTemplate model)
        {
            return new NoteTemplateEntity(model);
        }




        ///<inheritdoc />
        void IDataAccessBase<NoteTemplate>.Delete(Guid id)
        {
            // Inside an explicit interface method the plain name Delete cannot bind to that
            // explicit member, so this call resolves to the inherited Guid overload instead of
            // recursing.
            Delete(id);
        }


        ///<inheritdoc />
        void IDataAccessBase<NoteTemplate>.Delete(string id)
        {
            Delete(id);
        }


        ///<inheritdoc />
        void IDataAccessBase<NoteTemplate>.Delete(NoteTemplate model)
        {
            Delete(model);
        }


        ///<inheritdoc />
        void IDataAccessBase<NoteTemplate>.DeleteAll(System.Collections.Generic.List<NoteTemplate> modelList)
        {
            // The same list reference is handed on without a copy, so any change the inherited
            // method makes to the list is visible to the caller.
            DeleteAll(modelList);
        }


        ///<inheritdoc />
        void IDataAccessBase<NoteTemplate>.DeleteByIndex(string secondaryId)
        {
            DeleteByIndex(secondaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<NoteTemplate>.DeleteByIndex(Guid secondaryId)
        {
            DeleteByIndex(secondaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<NoteTemplate>.DeleteByTertiaryIndex(string tertiaryId)
        {
            DeleteByTertiaryIndex(tertiaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<NoteTemplate>.DeleteByTertiaryIndex(Guid tertiaryId)
        {
            DeleteByTertiaryIndex(tertiaryId);
        }


        ///<inheritdoc />
        void IDataAccessBase<NoteTemplate>.InitializeCache()
        {
            // IsCached is not overridden in this class, so the inherited cache setup runs under
            // the base class's own setting.
            InitializeCache();
        }


        ///<inheritdoc />
        void IDataAccessBase<NoteTemplate>.Save(NoteTemplate model)
        {
            Save(model);
        }


        ///<inheritdoc />
        void IDataAccessBase<NoteTemplate>.Save(System.Collections.Generic.List<NoteTemplate> modelList)
        {
            Save(modelList);
        }


        ///<inheritdoc />
        NoteTemplate IDataAccessBase<NoteTemplate>.Select(Guid id)
        {
            return Select(id);
        }


        ///<inheritdoc />
        NoteTemplate IDataAccessBase<NoteTemplate>.Select(string id)
        {
            return Select(id);
        }


        ///<inheritdoc />
        MobileCore.Models.Pagination.PaginatedResponse<NoteTemplate> IDataAccessBase<NoteTemplate>.Select(int pageNumber, string[] primaryKeys)
        {
            // The page number and key array go through unchecked, so range and null handling for
            // them happen only in the inherited Select.
            return Select(pageNumber, primaryKeys);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<NoteTemplate> IDataAccessBase<NoteTemplate>.SelectAll()
        {
            return SelectAll();
        }


        ///<inheritdoc />
        MobileCore.Models.Pagination.PaginatedResponse<NoteTemplate> IDataAccessBase<NoteTemplate>.SelectAllAsPageByIndex(string secondaryId)
        {
            return SelectAllAsPageByIndex(secondaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<NoteTemplate> IDataAccessBase<NoteTemplate>.SelectByIndex(string secondaryId)
        {
            return SelectByIndex(secondaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<NoteTemplate> IDataAccessBase<NoteTemplate>.SelectByIndex(Guid secondaryId)
        {
            return SelectByIndex(secondaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<NoteTemplate> IDataAccessBase<NoteTemplate>.SelectByTertiaryIndex(string tertiaryId)
        {
            return SelectByTertiaryIndex(tertiaryId);
        }


        ///<inheritdoc />
        System.Collections.Generic.List<NoteTemplate> IDataAccessBase<NoteTemplate>.SelectByTertiaryIndex(Guid tertiaryId)
        {
            return SelectByTertiaryIndex(tertiaryId);
        }
    }
}
