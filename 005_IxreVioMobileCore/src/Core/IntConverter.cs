/*
 * Lets Newtonsoft.Json fill int and int? members from JSON integers or floats. It accepts null
 * only for int?, rejects any other token, such as a string, with JsonSerializationException, and
 * cannot write.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace IxreVio.MobileCore.Core
{
    public class IntConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(int) || objectType == typeof(int?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object returnValue;
            JToken jToken = JToken.Load(reader);
            if (jToken.Type == JTokenType.Integer)
            {
                returnValue = jToken.ToObject<int>();
            }
            else if (jToken.Type == JTokenType.Float)
            {
                // Floats are truncated toward zero: 2.9 becomes 2 and -2.9 becomes -2.
                returnValue = (int)jToken.ToObject<double>();
            }
            else if (jToken.Type == JTokenType.Null && objectType == typeof(int?))
            {
                returnValue = null;
            }
            else
            {
                throw new JsonSerializationException("Unexpected token type: " + jToken.Type.ToString());
            }
            return returnValue;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // ModelMapper adds this converter only to its deserializing settings, so its
            // serialization step never calls this.
            throw new NotSupportedException();
        }
    }
}
