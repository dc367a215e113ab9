/*
 * Generic entity base that keeps a typed model as JSON in SerializedModel and deserializes it on
 * demand. ResetModel writes Id and the JSON, while SecondaryId and TertiaryId are left for
 * subclasses or callers to set.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Sqlite;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models.Sqlite
{
    public abstract class BaseEntity<TModel> : ISqliteIdentifiableModel<TModel>
        where TModel : class
    {
        protected BaseEntity()
        {
        }

        protected BaseEntity(TModel model, string id)
        {
            ResetModel(model, id);
        }

        public string Id { get; set; }

        /// <summary>
        /// Each read deserializes SerializedModel into a new object, so changes to the returned
        /// model are lost unless passed back through ResetModel.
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

        protected void ResetModel(TModel model, string id)
        {
            Id = id;
            // Members at their type default are left out of the JSON, and on reading they take the
            // model constructor's values.
            SerializedModel = JsonConvert.SerializeObject(model, Formatting.None, 
                new JsonSerializerSettings
                {
                    DefaultValueHandling = DefaultValueHandling.Ignore
                });
        }
    }
}
