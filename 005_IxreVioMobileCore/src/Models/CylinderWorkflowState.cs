/*
 * Describes a cylinder's workflow state by code and description, and formats it as upper-case
 * display text.
 */
using System;
using Newtonsoft.Json;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.Models
{
    public class CylinderWorkflowState
    {
        public string Description { get; set; }
        public string State { get; set; }
        public CylinderStatusType Status { get; set; }

        /// <summary>
        /// When Newtonsoft serializes this object, StatusType goes through
        /// CylinderStatusTypeConverter, but Status does not.
        /// </summary>
        [JsonConverter(typeof(CylinderStatusTypeConverter))]
        public CylinderStatusType StatusType { get; set; }

        /// <summary>
        /// Returns a new object on each call, and its Status and StatusType keep their enum
        /// defaults.
        /// </summary>
        public static CylinderWorkflowState Default()
        {
            return new CylinderWorkflowState
            {
                Description = "DEFAULT",
                State = "DEF"
            };
        }

        public override string ToString()
        {
            // Both parts are passed through NullTrim, upper-cased and joined by " - "; for
            // Default() this gives "DEF - DEFAULT".
            return $"{State.NullTrim().ToUpper()} - {Description.NullTrim().ToUpper()}";
        }
    }
}
