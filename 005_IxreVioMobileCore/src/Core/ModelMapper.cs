/*
 * Copies or converts objects through a JSON round trip. Members at their default values are left
 * out, and incoming numbers for int fields pass through IntConverter.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxreVio.MobileCore.Core
{
    public static class ModelMapper
    {
        private static readonly JsonSerializerSettings mJsonSerializerSettings = new JsonSerializerSettings() { Converters = new List<JsonConverter>() { new IntConverter() } };
        private static readonly JsonSerializerSettings mJsonSerializerSettingsSerialize = new JsonSerializerSettings() { DefaultValueHandling = DefaultValueHandling.Ignore };

        public static TType CopyObject<TType>(TType sourceObj)
        {
            return JsonConvert.DeserializeObject<TType>(JsonConvert.SerializeObject(sourceObj, mJsonSerializerSettingsSerialize), mJsonSerializerSettings);
        }

        /// <summary>
        /// The source and destination types may differ. JSON properties are matched by name, and
        /// any the destination lacks are ignored.
        /// </summary>
        public static TDestination MapObject<TDestination, TSource>(TSource versionObject)
        {
            return JsonConvert.DeserializeObject<TDestination>(JsonConvert.SerializeObject(versionObject, mJsonSerializerSettingsSerialize), mJsonSerializerSettings);
        }
    }
}
