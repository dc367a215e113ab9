/*
 * Removes leading and trailing whitespace from every string value that is deserialized through
 * this converter.
 */
using Newtonsoft.Json;
using System;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// Trims a string as it is read; writes it unchanged.
    /// </summary>
    public class StringTrimJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null has a null reader.Value and reads as null. A number or boolean is read
            // as its text, for example 12 as "12".
            return reader.Value?.ToString().Trim();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((string)value);
        }
    }
}
