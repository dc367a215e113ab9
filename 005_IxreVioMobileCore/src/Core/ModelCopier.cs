/*
 * Copies an object through a JSON round trip. Members at their default value are skipped, so the
 * copy keeps its constructor values for them.
 */
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Core
{
    public static class ModelCopier
    {
        public static T Copy<T>(this T source) where T : class
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, Formatting.None,
                new JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore }));
        }
    }
}
