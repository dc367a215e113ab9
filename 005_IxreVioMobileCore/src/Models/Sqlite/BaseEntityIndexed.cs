/*
 * Like BaseEntity, keeps a typed model as JSON in SerializedModel, but its constructors and
 * ResetModel also set SecondaryId and TertiaryId, and TModel must have a parameterless
 * constructor. The shorter overloads pass string.Empty for TertiaryId, so that column holds an
 * empty string rather than null when no value is given.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.Sqlite
{
    public abstract class BaseEntityIndexed<TModel> : ISqliteIdentifiableModel<TModel>
        where TModel : class,new()
    {
        protected BaseEntityIndexed()
        {
        }

        protected BaseEntityIndexed(TModel model, string id, string secondaryId)
            : this(model, id, secondaryId, string.Empty)
        {
        }

        protected BaseEntityIndexed(TModel model, string id, string secondaryId, string tertiaryId)
        {
            ResetModel(model, id, secondaryId, tertiaryId);
        }

        public string Id { get; set; }

        /// <summary>
        /// Deserialized anew on every read; edits to the returned object are lost unless written
        /// back with ResetModel.
        /// </summary>
        public TModel Model
        {
            get { return GetModel(); }
        }

        public string SecondaryId { get; set; }

        public string SerializedModel { get; set; }

        public string TertiaryId { get; set; }

        protected TModel GetModel()
        {
            return JsonConvert.DeserializeObject<TModel>(SerializedModel,
                new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
        }

        protected void ResetModel(TModel model, string id, string secondaryId)
        {
            ResetModel(model, id, secondaryId, string.Empty);
        }

        protected void ResetModel(TModel model, string id, string secondaryId, string tertiaryId)
        {
            Id = id;
            SecondaryId = secondaryId;
            TertiaryId = tertiaryId;
            // DefaultValueHandling.Ignore omits default-valued members, and GetModel skips JSON
            // nulls when reading back.
            SerializedModel = JsonConvert.SerializeObject(model, Formatting.None,
                new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore
                });
        }
    }
}
