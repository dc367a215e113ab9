using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// Reads a number the service sends as a decimal into an int, truncated toward zero; null reads
    /// as 0. Writes the int.
    /// </summary>
    public class DecimalToIntJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(int);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jToken = JToken.Load(reader);
            return jToken.Type == JTokenType.Null ? 0 : (int)jToken.ToObject<decimal>();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(Convert.ToInt32(value));
        }
    }
}
