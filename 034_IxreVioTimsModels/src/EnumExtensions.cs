using System.Linq;

using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Helper extensions for enumerations
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Gets a flagged collection that contains all defined values
        /// </summary>
        public static RetrieveMatchingInventoryType All()
        {
            // The result starts with SupplierPart and then ORs in every value above 1.
            RetrieveMatchingInventoryType result = RetrieveMatchingInventoryType.SupplierPart;
            // Values 0 and 1 are skipped, which keeps any none value out of the result.
            RetrieveMatchingInventoryType[] enumArray = IxreVio.MobileCore.Models.Extensions.EnumExtensions.ToArray<RetrieveMatchingInventoryType>(type => (int)type > 1);

            foreach (RetrieveMatchingInventoryType item in enumArray)
            {
                result |= item;
            }
            return result;
        }

        /// <summary>
        /// Sort weight for order lines: Gas is 1, Rental is 2, and every other type is 0.
        /// </summary>
        public static int ItemTypeToOrderLineSortDirection(this ItemType type)
        {
            int itemType = 0;
            switch (type)
            {
                case ItemType.Gas:
                    itemType = 1;
                    break;
                case ItemType.Rental:
                    itemType = 2;
                    break;
            }
            return itemType;
        }

        /// <summary>
        /// True only for the two levels that end in Verified.
        /// </summary>
        public static bool VerificationRequired(this TrackingInfoValidationLevel trackingInfoValidationLevel)
        {
            return (trackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionRequiredAndVerified
                || trackingInfoValidationLevel == TrackingInfoValidationLevel.CollectionOptionalAndVerified);
        }
    }
}
