/*
 * Builds title-and-description pairs for validation messages about a field that failed. Each
 * static factory fixes the title for one field. Most of them choose the description from the
 * input: blank input gets "Non-blank value required", and anything else gets a field-specific
 * invalid message.
 */
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
    public class ErrorInfo
    {
        public ErrorInfo(string title, string description)
        {
            Title = title;
            Description = description;
        }

        public string Description { get; set; }
        public string Title { get; set; }

        public static ErrorInfo ToInvalidCustomer(string customerCode)
        {
            return new ErrorInfo("Customer Validation", string.IsNullOrWhiteSpace(customerCode) ? "Non-blank value required" : "Invalid customer");
        }

        public static ErrorInfo ToInvalidDateSentToVendor(string dateSentToVendor)
        {
            // This uses IsNullOrEmpty, not IsNullOrWhiteSpace, so a whitespace-only value such as
            // "  " gets "Invalid date" rather than the non-blank message.
            return new ErrorInfo("Date Sent to Vendor Validation", string.IsNullOrEmpty(dateSentToVendor) ? "Non-blank value required" : "Invalid date");
        }

        public static ErrorInfo ToInvalidItem(string supplierPart, string location)
        {
            // The checks run in order and the first match wins: blank supplierPart, then blank
            // location, then NullTrim length below CoreConstants.MIN_ITEM_LENGTH, else "Invalid
            // item". For example, "AB" with location "L1" passes the first two checks and reaches
            // the length comparison with a length of 2.
            return new ErrorInfo("Item Validation", string.IsNullOrWhiteSpace(supplierPart) ? "Non-blank value required" : string.IsNullOrWhiteSpace(location) ? "Non-blank location required" : supplierPart.NullTrim().Length < CoreConstants.MIN_ITEM_LENGTH ? $"3 or more characters must be entered to search for an item" : "Invalid item");
        }

        public static ErrorInfo ToInvalidLocation()
        {
            return new ErrorInfo("Location Validation", "Non-blank value required");
        }

        public static ErrorInfo ToInvalidLotNumber(string lotNumber)
        {
            return new ErrorInfo("Lot Number Validation", string.IsNullOrWhiteSpace(lotNumber) ? "Non-blank value required" : "Invalid lot number");
        }

        public static ErrorInfo ToInvalidMfgCode(string manufacturerCode)
        {
            // A non-blank code still gets an error, and its text sends the user to the MFG Serial
            // Number field.
            return new ErrorInfo("MFG Code Validation", string.IsNullOrWhiteSpace(manufacturerCode) ? "Non-blank value required" : "MFG Code/MFG Serial Number combination must be searched/verified from the MFG Serial Number field");
        }

        public static ErrorInfo ToInvalidMfgSerialNumber(string manufacturerSerialNumber, bool isVerifyMfg = false)
        {
            // isVerifyMfg switches only the title and the invalid-value text to their Verify
            // variants; the blank check is the same in both branches.
            return isVerifyMfg ? new ErrorInfo("Verify MFG Serial Number Validation", string.IsNullOrWhiteSpace(manufacturerSerialNumber) ? "Non-blank value required" : "Invalid Verify MFG Serial Number") : new ErrorInfo("MFG Serial Number Validation", string.IsNullOrWhiteSpace(manufacturerSerialNumber) ? "Non-blank value required" : "Invalid MFG Serial Number");
        }

        public static ErrorInfo ToInvalidQuantity()
        {
            return new ErrorInfo("Quantity Validation", "Non-blank value required");
        }

        public static ErrorInfo ToInvalidTagId(string tagId)
        {
            return new ErrorInfo("Tag ID Validation", string.IsNullOrWhiteSpace(tagId) ? "Non-blank value required" : "Invalid Tag ID");
        }

        public static ErrorInfo ToInvalidTruck()
        {
            // Takes no input and has no blank branch; the description always says the truck number
            // is not on file.
            return new ErrorInfo("Truck Validation", "Truck number not on file");
        }

        public static ErrorInfo ToInvalidVendor(string vendorNumber)
        {
            return new ErrorInfo("Vendor Validation", string.IsNullOrWhiteSpace(vendorNumber) ? "Non-blank value required" : "Invalid vendor");
        }

        public static ErrorInfo ToInvalidWorkFlowState()
        {
            return new ErrorInfo("Work Flow State Validation", "Non-blank value required");
        }
    }
}
