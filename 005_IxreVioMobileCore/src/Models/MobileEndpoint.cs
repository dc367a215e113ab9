/*
 * An endpoint type whose JSON form goes through MobileEndpointTypeConverter rather than default
 * enum handling.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models
{
    public class MobileEndpoint
    {
        [JsonConverter(typeof(MobileEndpointTypeConverter))]
        public MobileEndpointType Type { get; set; }
    }
}
