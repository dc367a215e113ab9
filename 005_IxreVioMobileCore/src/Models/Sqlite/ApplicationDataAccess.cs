/*
 * Stores application settings and cached lists as JSON text in ApplicationDataEntity rows through
 * the SqliteDataAccessBase helpers. Each row is keyed either by a caller's string or by the name
 * of an ApplicationDataAccessKeyType value. Writes wrap a value in an entity and hand it to
 * InsertOrReplace, so writing the same key again targets the same Id. Reads fetch by primary key
 * and turn Model back into an object with GetModel, which mirrors SerializeValue. Whether a
 * missing or blank row gives null or a new instance depends on which Select overload is called.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Location;
using IxreVio.MobileCore.Models.PickingTicket;
using IxreVio.MobileCore.Models.ZebraPrinting;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.MobileCore.Models.Sqlite
{
    public class ApplicationDataAccess :
        SqliteDataAccessBase<ApplicationDataEntity>,
        IApplicationDataAccess
    {
        /// <summary>
        /// The injected unencrypted database is assigned to the base class's Database property;
        /// nothing in this class reads it directly.
        /// </summary>
        public ApplicationDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        public override bool IsCached
        {
            get { return false; }
        }

        /// <summary>
        /// Appends a fixed suffix to the name, e.g. "driver1" becomes "driver1_config!"; a null
        /// username yields just the suffix, since C# concatenation treats null as empty.
        /// </summary>
        public string BuildUserConfigKey(string username)
        {
            return username + "_config!";
        }

        public void Delete(ApplicationDataAccessKeyType key)
        {
            // JsonLogging has no single row: every row whose Id begins with "/v" is collected and
            // passed together to DeleteAll, and the call is skipped when none match.
            if (key == ApplicationDataAccessKeyType.JsonLogging)
            {
                var entitiesToDelete = new List<ApplicationDataEntity>();

                foreach (var applicationDataEntity in SelectAllEntities())
                {
                    if (applicationDataEntity.Id.StartsWith("/v"))
                    {
                        entitiesToDelete.Add(applicationDataEntity);
                    }
                }

                if (entitiesToDelete.Count > 0)
                {
                    DeleteAll(entitiesToDelete);
                }
            }
            else
            {
                // Other keys delete the one row whose Id is the enum member's name, the same Id
                // the enum-keyed Insert and Select use.
                Delete(key.ToString());
            }
        }

        public void DeleteAllBySecondaryId(string secondaryId)
        {
            var entities = SelectBySecondaryId(secondaryId);
            if (entities != null && entities.Any())
            {
                DeleteAll(entities);
            }
        }

        /// <summary>
        /// Unlike the other overloads, this records the key type's name in SecondaryId, so rows
        /// written here can be found with SelectBySecondaryId; the value is stored exactly as
        /// given, not serialized.
        /// </summary>
        public void Insert(string key, ApplicationDataAccessKeyType applicationDataAccessKeyType, string value)
        {
            InsertOrReplace(new ApplicationDataEntity(key, applicationDataAccessKeyType, value));
        }

        /// <summary>
        /// A call with a string value resolves to this non-generic overload, so the text is stored
        /// raw instead of as a quoted JSON string.
        /// </summary>
        public void Insert(string key, string value)
        {
            InsertOrReplace(new ApplicationDataEntity(key, value));
        }

        public void Insert<TValue>(string key, TValue value)
        {
            InsertOrReplace(
                new ApplicationDataEntity(key, SerializeValue<TValue>(value)));
        }

        public void Insert<TValue>(ApplicationDataAccessKeyType key, TValue value)
        {
            InsertOrReplace(
                new ApplicationDataEntity(key, SerializeValue<TValue>(value)));
        }

        public void InsertLocationResult(LocationResult locationResult)
        {
            // Stored under the CylinderCoordinates key and read back with SelectLocationResult.
            Insert(ApplicationDataAccessKeyType.CylinderCoordinates, locationResult);
        }

        public TValue Select<TValue>(string key)
            where TValue : class, new()
        {
            var entity = SelectByPrimaryKey(key);

            // A missing row or a blank Model returns null here, whereas the enum-keyed overload
            // returns a new instance.
            if (entity == null || string.IsNullOrWhiteSpace(entity.Model))
            {


                return null;
            }

            return GetModel<TValue>(entity.Model);
        }

        public TValue Select<TValue>(ApplicationDataAccessKeyType key)
            where TValue : class, new()
        {
            var entity = SelectByPrimaryKey(key.ToString());

            if (entity == null || string.IsNullOrWhiteSpace(entity.Model))
            {
                // Returns a new TValue instead of null, so list getters such as SelectShipVias and
                // SelectMobilePrinters give an empty list when nothing was stored.
                return new TValue();
            }

            return GetModel<TValue>(entity.Model);
        }

        public List<ApplicationDataEntity> SelectAllEntities()
        {
            return SelectAll();
        }

        public List<AutoSelectOverride> SelectAutoSelectOverrides()
        {
            return Select<List<AutoSelectOverride>>(ApplicationDataAccessKeyType.AutoSelectOverrides);
        }

        public List<TValue> SelectBySecondaryId<TValue>(string secondaryId)
            where TValue : class, new()
        {
            var entities = SelectBySecondaryId(secondaryId);
            // No matches give an empty list; otherwise every row's Model is deserialized into its
            // own TValue.
            if (entities == null || !entities.Any())
            {
                return new List<TValue>();
            }

            return entities
                .Select(templateKeyValueEntity => GetModel<TValue>(templateKeyValueEntity.Model))
                .ToList();
        }

        public LocationResult SelectLocationResult()
        {
            return SelectNull<LocationResult>(ApplicationDataAccessKeyType.CylinderCoordinates);
        }

        public List<PrinterModel> SelectMobilePrinters()
        {
            return Select<List<PrinterModel>>(ApplicationDataAccessKeyType.MobilePrinters);
        }

        /// <summary>
        /// Same lookup as the enum-keyed Select, but it returns null on a missing or blank row and
        /// needs no parameterless constructor; SelectLocationResult therefore gives null when no
        /// location was stored.
        /// </summary>
        public TValue SelectNull<TValue>(ApplicationDataAccessKeyType key)
            where TValue : class
        {
            var entity = SelectByPrimaryKey(key.ToString());

            if (entity == null || string.IsNullOrWhiteSpace(entity.Model))
            {
                return null;
            }

            return GetModel<TValue>(entity.Model);
        }

        public List<PickupReason> SelectPickupReasons()
        {
            return Select<List<PickupReason>>(ApplicationDataAccessKeyType.PickupReasons);
        }

        public List<ShipVia> SelectShipVias()
        {
            return Select<List<ShipVia>>(ApplicationDataAccessKeyType.ShipVias);
        }

        public List<Printer> SelectTimsPrinters()
        {
            return Select<List<Printer>>(ApplicationDataAccessKeyType.TimsPrinters);
        }

        protected TModelType GetModel<TModelType>(string value)
        {
            // NullValueHandling.Ignore keeps explicit JSON nulls from overwriting the values the
            // target type's constructor sets.
            return JsonConvert.DeserializeObject<TModelType>(value,
                new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
        }

        protected string SerializeValue<TModelType>(TModelType value)
        {
            // DefaultValueHandling.Ignore drops members equal to their type default (0, false,
            // null); after GetModel those members take whatever the constructor assigns, which
            // need not be that default.
            return JsonConvert.SerializeObject(value, Formatting.None,
                new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore,
                });
        }
    }
}
