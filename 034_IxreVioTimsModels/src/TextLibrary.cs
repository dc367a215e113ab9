/*
 * Central store of user-facing strings and icon or field keys for the cylinder screens, plus a few
 * helpers that build messages and action sheet choices. Most entries are const, so their values
 * are copied into calling assemblies at compile time, and a change needs those assemblies rebuilt.
 * The builders return interpolated text, GetAttachTagActionSheetItems numbers its entries in
 * sequence, and ResolveAlertTitle picks a title from the search mode; none of them keep state
 * between calls.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.Models
{
    public static class TextLibrary
    {        
        public const string AlreadyOnFile = "already on file";
        /// <summary>
        /// Entries ending in Icon, Field or SoundFile hold short identifiers, not display prose.
        /// </summary>
        public const string AttachTagsIcon = "AttachTags";
        public const string BreakSoundFile = "AnnoyingAlarmClock.mp3";

        public const string CouldNotLockMfg = "MFG Serial Number/MFG Code is currently locked by another user";
        public const string CouldNotLockTagId = "Tag ID is currently locked by another user";

        public const string CustomerOwnedDisplay = "(CUSTOMER OWNED)";
        public const string CustomerValidation = "Customer Validation";
        public const string CylinderCustomerSitePerformAdjustment = "Cylinder status is customer site.  Perform adjustment? ";
        public const string CylinderInquiryIcon = "CylinderInquiry";

        public const string DotNumberValidation = "DOT Number Validation";

        public const string FillCylindersIcon = "FillCylinders";
        public const string FillTaggedCylinders = "TaggedCylinder";
        public const string FillUntaggedCylinders = "UntaggedCylinder";

        public const string ItemRequiresThreeCharacters = "3 or more characters must be entered to search for an item";
        public const string ItemValidation = "Item Validation";

        public const string LocationValidation = "Location Validation";
        public const string LotEntryField = "LotEntryField";
        public const string LotExpirationDateValidation = "Lot Expiration Date Validation";
        /// <summary>
        /// The !X! token stays in the text as written; no method in this class replaces it.
        /// </summary>
        public const string LotNumberOnFileAddIt = "Lot number !X! not on file for item. Add it to the Lot Number File?";
        public const string LotValidation = "Lot Number Validation";

        public const string MFG_ALREADY_SCANNED = "MFG serial number already scanned";
        public const string MfgCodeValidation = "MFG Code Validation";
        public const string MfgDateValidation = "MFG Date Validation";
        public const string MfgSerialNumber = "MFG Serial Number";
        public const string MfgSerialNumberValidation = "MFG Serial Number Validation";

        public const string NonBlankLocationRequired = "Non-blank location required";
        public const string NonBlankRequired = "Non-blank value required";
        public const string NotGasItem = "Item is not a gas item";
        public const string NotQuantityControlledItem = "Item is not a quantity controlled item";
        public const string NotTagIdRequiredItem = "Item is not a tag ID required gas item";

        public const string QuantityValidation = "Quantity Validation";

        public const string RequalifyIcon = "RequalifyCylinders";
        public const string RetestDateValidation = "Next Retest Date Validation";

        public const string SearchBarField = "SearchBar";
        public const string SearchingForItem = "Searching for item...";
        public const string ShelfLifeDateValidation = "Shelf Life Date Validation";
        public const string ShipToVendorIcon = "ShipToVendor";

        /// <summary>
        /// TagId and TagIdText hold the same text, and ResolveAlertTitle returns that text as a
        /// literal rather than through either constant.
        /// </summary>
        public const string TagId = "Tag ID";
        public const string TagIdAlreadyOnFile = "Tag ID already on file";
        public const string TagIdExists = "Tag ID Exists";
        public const string TagIdText = "Tag ID";
        public const string TagIdValidation = "Tag ID Validation";
        public const string TransferIcon = "TransferCylinders";        
        public const string TransitionIcon = "TransitionCylinders";
        public const string TruckValidation = "Truck Validation";

        public const string VendorValidation = "Vendor Validation";
        public const string VerifyChangeTagsIcon = "VerifyChangeTags";
        public const string VerifyLocationAccess = "Verifying location access...";
        public const string VerifyMfgSerialNumberValidation = "Verify MFG Serial Number Validation";
        public const string Version4xIndicator = "4";
        public const string VolumeEntryField = "VolumeEntryField";
        public const string VolumeValidation = "Volume Validation";

        public const string WorkflowValidation = "Work Flow State Validation";

        /// <summary>
        /// Item1 holds the title and Item2 the message, the same layout as
        /// MultipleCylindersTitleMessage.
        /// </summary>
        public static Tuple<string, string> ClearFavoritesTitleMessage = new Tuple<string, string>("Clear Favorites",
            "Are you sure you want to clear your favorites?");
        
        public static string BuildCylinderAlreadyText(string modeText)
        {
            // A null modeText interpolates as an empty string, giving "Cylinder has already been
            // for this item" with a doubled space; "filled" gives "Cylinder has already been
            // filled for this item".
            return $"Cylinder has already been {modeText} for this item";
        }

        public static string BuildMfgSerialNumberExistsMessage(string workflowState, string supplier, string part)
        {
            // The three arguments are inserted verbatim; for example, state IN, supplier A and
            // part 100 yield "...work flow state IN.  Select Yes to use item A 100 from Cylinders
            // program...".
            return $"MFG serial number exists with work flow state {workflowState}.  Select Yes to use item {supplier} {part} from Cylinders program or No to continue with another item.";
        }

        /// <summary>
        /// Keys of GetAttachTagActionSheetItems(true): distributor, customer and vendor tag, then
        /// Discard.
        /// </summary>
        public static class AttachTagActionSheetKeys
        {
            public const int AssignNewTag = 1;
            public const int AssignSwapTag = 2;
            public const int EnterHistoricalFill = 3;
            /// <summary>
            /// When includeVendor is false, the dictionary stores Discard under 3, so this constant
            /// matches the Discard entry only when the vendor entry is present.
            /// </summary>
            public const int Discard = 4;
        }

        public static Dictionary<int, string> GetAttachTagActionSheetItems(bool includeVendor = false)
        {
            var items = new Dictionary<int, string>
            {
                {1, "Attach Distributor Tag"},
                {2, "Attach Customer Tag"}
            };

            // startingCount begins at the first key after the two fixed entries and moves up only
            // when the vendor entry takes that key, so Discard always gets the highest key: false
            // gives 1, 2, 3 Discard; true gives 1, 2, 3 Vendor, 4 Discard.
            var startingCount = 3;
            if (includeVendor)
            {
                items.Add(startingCount, "Attach Vendor Tag");
                startingCount++;
            }

            items.Add(startingCount, "Discard");

            return items;
        }

        /// <summary>
        /// Only TagId maps to "Tag ID"; every other value of the enum falls to the default and gets
        /// the MFG serial number title.
        /// </summary>
        public static string ResolveAlertTitle(CylinderSearchModeType cylinderSearchModeType)
        {
            switch (cylinderSearchModeType)
            {
                case CylinderSearchModeType.TagId:
                    return "Tag ID";
                default:
                    return MfgSerialNumber;
            }
        }

        /// <summary>
        /// Readonly, so the tuple reference cannot be replaced after type initialization; Item1 is
        /// the title and Item2 the question.
        /// </summary>
        public static readonly Tuple<string, string> MultipleCylindersTitleMessage = new Tuple<string, string>(
            "Multiple Cylinders",
            "There were multiple cylinders found for the MFG serial number, would you like to choose the correct cylinder?");
    }
}
