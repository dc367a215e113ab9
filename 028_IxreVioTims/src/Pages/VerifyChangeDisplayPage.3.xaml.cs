/*
 * Reads single fields from a VerifyChangeDisplayPageViewModel, mostly from its CylinderViewModel,
 * and returns each one paired with a boolean flag. Every method reaches the value through
 * null-conditional access, so a null d or a null CylinderViewModel gives a null string or false
 * instead of throwing. The flag comes from whether the object holding the value exists, not from
 * the value itself. None of the methods keeps state or writes to the view model, so they can be
 * called in any order and as often as needed. Methods that share a name and differ only by a
 * number have identical bodies.
 */
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Pages;


namespace IxreVio.Tims.Pages
{
    public partial class VerifyChangeDisplayPage : BaseDetailPage
    {
        /// <summary>
        /// Returns the manufacturer code with a flag that is true only when both d and
        /// d.CylinderViewModel are non-null. Example: a null d gives (null, false), while a
        /// cylinder whose code is null gives (null, true). Only the flag separates a missing
        /// cylinder from an empty field.
        /// </summary>
        private static (string ManufacturerCode, bool HasChanges) GetManufacturerCode1(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.ManufacturerCode, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// Same body as GetManufacturerCode1, so an edit to one of these copies does not carry over
        /// to the others.
        /// </summary>
        private static (string ManufacturerCode, bool HasChanges) GetManufacturerCode2(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.ManufacturerCode, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// Tuple element names such as ManufacturerCode and HasChanges are compile-time labels
        /// only. Callers can also read the pair as Item1 and Item2.
        /// </summary>
        private static (string ManufacturerCode, bool HasChanges) GetManufacturerCode3(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.ManufacturerCode, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// The flag is computed apart from the first element, so a null or empty serial number
        /// still yields true whenever a cylinder view model is present.
        /// </summary>
        private static (string ManufacturerSerialNumber, bool HasChanges) GetManufacturerSerialNumber(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.ManufacturerSerialNumber, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// Passes SupplierPartLocation through unchanged. No trimming or default text is applied
        /// here, so a missing cylinder shows up only as a null first element.
        /// </summary>
        private static (string SupplierPartLocation, bool HasChanges) GetSupplierPartLocation(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.SupplierPartLocation, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// Returns the cylinder's WorkFlowStateWithDescription string as it is, with no formatting
        /// done here. A null d gives (null, false).
        /// </summary>
        private static (string WorkFlowStateWithDescription, bool HasChanges) GetWorkFlowStateWithDescription(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.WorkFlowStateWithDescription, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// For bool fields, ?. produces a bool? and ?? false turns it back into bool, so a missing
        /// cylinder reads as false. Example: no cylinder gives (false, false), but a cylinder away
        /// from a customer site gives (false, true).
        /// </summary>
        private static (bool IsCylinderAtCustomerSite, bool HasChanges) GetIsCylinderAtCustomerSite1(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsCylinderAtCustomerSite ?? false, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// CustomerCode is read independently of IsCylinderAtCustomerSite. Nothing here ties the
        /// code to the site flag, so either one can be set without the other.
        /// </summary>
        private static (string CustomerCode, bool HasChanges) GetCustomerCode(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.CustomerCode, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// Same body as GetIsCylinderAtCustomerSite1, including the false default when d or
        /// CylinderViewModel is null.
        /// </summary>
        private static (bool IsCylinderAtCustomerSite, bool HasChanges) GetIsCylinderAtCustomerSite2(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsCylinderAtCustomerSite ?? false, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// Returns ShippingName with the cylinder-existence flag. GetShippingName2 has the same
        /// body.
        /// </summary>
        private static (string ShippingName, bool HasChanges) GetShippingName1(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.ShippingName, (d?.CylinderViewModel != null));
        }

        private static (bool IsCylinderAtCustomerSite, bool HasChanges) GetIsCylinderAtCustomerSite3(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsCylinderAtCustomerSite ?? false, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// Mirrors the customer-site accessor for IsCylinderAtVendorSite. A null d or
        /// CylinderViewModel collapses to (false, false).
        /// </summary>
        private static (bool IsCylinderAtVendorSite, bool HasChanges) GetIsCylinderAtVendorSite1(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsCylinderAtVendorSite ?? false, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// LastFilledVendorNumber is returned as a string, so any numeric meaning is left to the
        /// caller. A null from the view model passes through unchanged.
        /// </summary>
        private static (string LastFilledVendorNumber, bool HasChanges) GetLastFilledVendorNumber(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.LastFilledVendorNumber, (d?.CylinderViewModel != null));
        }

        private static (bool IsCylinderAtVendorSite, bool HasChanges) GetIsCylinderAtVendorSite2(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsCylinderAtVendorSite ?? false, (d?.CylinderViewModel != null));
        }

        private static (string ShippingName, bool HasChanges) GetShippingName2(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.ShippingName, (d?.CylinderViewModel != null));
        }

        private static (bool IsCylinderAtVendorSite, bool HasChanges) GetIsCylinderAtVendorSite3(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsCylinderAtVendorSite ?? false, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// IsLotTracked defaults to false when no cylinder is present. That default cannot be told
        /// apart from a real false without checking the flag.
        /// </summary>
        private static (bool IsLotTracked, bool HasChanges) GetIsLotTracked(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsLotTracked ?? false, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// Four identical GasLotNumber accessors follow, each returning the lot number string with
        /// the same cylinder-existence flag.
        /// </summary>
        private static (string GasLotNumber, bool HasChanges) GetGasLotNumber1(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.GasLotNumber, (d?.CylinderViewModel != null));
        }

        private static (string GasLotNumber, bool HasChanges) GetGasLotNumber2(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.GasLotNumber, (d?.CylinderViewModel != null));
        }

        private static (string GasLotNumber, bool HasChanges) GetGasLotNumber3(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.GasLotNumber, (d?.CylinderViewModel != null));
        }

        private static (string GasLotNumber, bool HasChanges) GetGasLotNumber4(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.GasLotNumber, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// The expiration date is typed as a string here, so no date parsing or validation happens
        /// in these accessors. An unparseable value passes straight through.
        /// </summary>
        private static (string LotNumberExpirationDate, bool HasChanges) GetLotNumberExpirationDate1(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.LotNumberExpirationDate, (d?.CylinderViewModel != null));
        }

        private static (string LotNumberExpirationDate, bool HasChanges) GetLotNumberExpirationDate2(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.LotNumberExpirationDate, (d?.CylinderViewModel != null));
        }

        private static (string LotNumberExpirationDate, bool HasChanges) GetLotNumberExpirationDate3(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.LotNumberExpirationDate, (d?.CylinderViewModel != null));
        }

        private static (string LotNumberExpirationDate, bool HasChanges) GetLotNumberExpirationDate4(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.LotNumberExpirationDate, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// IsShelfLifeRequired falls back to false for a missing cylinder, in the same way as the
        /// other bool accessors.
        /// </summary>
        private static (bool IsShelfLifeRequired, bool HasChanges) GetIsShelfLifeRequired1(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsShelfLifeRequired ?? false, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// Returns ShelfLifeExpirationDate as a string, independent of IsShelfLifeRequired. A date
        /// can be returned even when that flag is false.
        /// </summary>
        private static (string ShelfLifeExpirationDate, bool HasChanges) GetShelfLifeExpirationDate(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.ShelfLifeExpirationDate, (d?.CylinderViewModel != null));
        }

        private static (bool IsShelfLifeRequired, bool HasChanges) GetIsShelfLifeRequired2(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsShelfLifeRequired ?? false, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// ManufacturersDate and RetestDate below are strings taken directly from the cylinder view
        /// model. Their format is whatever that model supplies.
        /// </summary>
        private static (string ManufacturersDate, bool HasChanges) GetManufacturersDate1(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.ManufacturersDate, (d?.CylinderViewModel != null));
        }

        private static (string ManufacturersDate, bool HasChanges) GetManufacturersDate2(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.ManufacturersDate, (d?.CylinderViewModel != null));
        }

        private static (string ManufacturersDate, bool HasChanges) GetManufacturersDate3(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.ManufacturersDate, (d?.CylinderViewModel != null));
        }

        private static (string RetestDate, bool HasChanges) GetRetestDate1(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.RetestDate, (d?.CylinderViewModel != null));
        }

        private static (string RetestDate, bool HasChanges) GetRetestDate2(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.RetestDate, (d?.CylinderViewModel != null));
        }

        private static (string RetestDate, bool HasChanges) GetRetestDate3(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.RetestDate, (d?.CylinderViewModel != null));
        }

        private static (string RetestDate, bool HasChanges) GetRetestDate4(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.RetestDate, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// DotNumber is returned unmodified, with the cylinder-existence flag. The three numbered
        /// copies behave the same way.
        /// </summary>
        private static (string DotNumber, bool HasChanges) GetDotNumber1(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.DotNumber, (d?.CylinderViewModel != null));
        }

        private static (string DotNumber, bool HasChanges) GetDotNumber2(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.DotNumber, (d?.CylinderViewModel != null));
        }

        private static (string DotNumber, bool HasChanges) GetDotNumber3(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.DotNumber, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// TruckNumberString is read as text from the cylinder view model. A null cylinder gives
        /// (null, false).
        /// </summary>
        private static (string TruckNumberString, bool HasChanges) GetTruckNumberString1(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.TruckNumberString, (d?.CylinderViewModel != null));
        }

        private static (string TruckNumberString, bool HasChanges) GetTruckNumberString2(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.TruckNumberString, (d?.CylinderViewModel != null));
        }

        private static (string TruckNumberString, bool HasChanges) GetTruckNumberString3(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.TruckNumberString, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// IsVariableVolumeGas defaults to false when d or CylinderViewModel is null.
        /// GetIsVariableVolumeGas2 is identical.
        /// </summary>
        private static (bool IsVariableVolumeGas, bool HasChanges) GetIsVariableVolumeGas1(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsVariableVolumeGas ?? false, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// Volume is a string and is returned regardless of IsVariableVolumeGas. Pairing the two is
        /// left to the caller.
        /// </summary>
        private static (string Volume, bool HasChanges) GetVolume(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.Volume, (d?.CylinderViewModel != null));
        }

        private static (bool IsVariableVolumeGas, bool HasChanges) GetIsVariableVolumeGas2(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsVariableVolumeGas ?? false, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// Unlike every other accessor here, this one reads CanExchangeCylinder from the page view
        /// model itself, so its flag is just d != null. Example: a non-null d with a null
        /// CylinderViewModel gives (d.CanExchangeCylinder, true), whereas the cylinder accessors
        /// give false for the same input.
        /// </summary>
        private static (bool CanExchangeCylinder, bool HasChanges) GetCanExchangeCylinder(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CanExchangeCylinder ?? false, d != null);
        }

        /// <summary>
        /// Reads the cylinder's own IsExchange, not the page-level CanExchangeCylinder above, and
        /// so uses the cylinder-based flag.
        /// </summary>
        private static (bool IsExchange, bool HasChanges) GetIsExchange(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsExchange ?? false, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// IsPlus and IsStar follow the same bool pattern: false plus a false flag when no cylinder
        /// is present.
        /// </summary>
        private static (bool IsPlus, bool HasChanges) GetIsPlus(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsPlus ?? false, (d?.CylinderViewModel != null));
        }

        private static (bool IsStar, bool HasChanges) GetIsStar(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.IsStar ?? false, (d?.CylinderViewModel != null));
        }

        /// <summary>
        /// Ownership is returned as a string with the cylinder-existence flag. A null d gives
        /// (null, false).
        /// </summary>
        private static (string Ownership, bool HasChanges) GetOwnership(VerifyChangeDisplayPageViewModel d)
        {
            return (d?.CylinderViewModel?.Ownership, (d?.CylinderViewModel != null));
        }
    }
}
