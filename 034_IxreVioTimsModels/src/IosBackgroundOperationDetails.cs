/*
 * Describes one background operation by a Guid identifier, a description and an action. The
 * identifier and action are fixed at construction, while Description stays settable.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class IosBackgroundOperationDetails
    {
        public IosBackgroundOperationDetails(Guid identifier, string description, IosBackgroundOperationAction iosBackgroundOperationAction)
        {
            Identifier = identifier;
            Description = description;
            IosBackgroundOperationAction = iosBackgroundOperationAction;
        }
        public string Description { get; set; }
        public Guid Identifier { get; }
        public IosBackgroundOperationAction IosBackgroundOperationAction { get; }
    }
}
