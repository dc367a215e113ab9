/*
 * Base for the enum JSON converters: a subclass names its enum and supplies the fallback integer
 * and a cast. ReadJson tries an integer token, then a numeric string, then a member name, before
 * falling back.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// Reads an enum from its integer (or a numeric string, or a member name); anything else,
    /// null included, gives DefaultValue. Writes the integer.
    /// </summary>
    public abstract class BaseEnumConverter<TEnum> : JsonConverter where TEnum : struct, Enum
    {
        protected abstract int DefaultValue { get; }

        protected abstract object Cast(int data);

        public override bool CanConvert(Type objectType)
        {
            // Nullable fields of the enum use this converter too.
            return objectType == typeof(TEnum) || objectType == typeof(TEnum?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var jToken = JToken.Load(reader);
            if (jToken.Type == JTokenType.Integer)
            {
                return Cast(jToken.ToObject<int>());
            }

            var text = jToken.Type == JTokenType.String ? jToken.ToString() : null;
            // int.TryParse gives false for null text, so a non-string token, JSON null included,
            // falls through to the name lookup. For example, "2" is read as Cast(2).
            if (int.TryParse(text, out var number))
            {
                return Cast(number);
            }

            // The name match ignores case, so "frozen" is read as Frozen. Anything else is read as
            // Cast(DefaultValue), so even a nullable field never reads as null.
            return Enum.TryParse(text, true, out TEnum named) ? named : Cast(DefaultValue);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(Convert.ToInt32(value));
        }
    }
}
