/*
 * Describes a navigation step: the action, the destination mapping, a payload object and a count
 * of pages to remove.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models
{
    public class NavigationRequest
    {
        public NavigationAction Action { get; set; }
        public object Data { get; set; }
        public DestinationMappings Destination { get; set; }
        public int NumberOfPagesToRemove { get; set; }
    }
}
