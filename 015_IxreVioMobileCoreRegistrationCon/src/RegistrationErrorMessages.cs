/*
 * Holds the user-facing registration failure texts as string constants, one for each distinct
 * Description text on RegistrationErrorCode; UnableToRegister stands for three codes.
 */
namespace IxreVio.MobileCore.Registration.Contracts
{
    /// <summary>
    /// Because these are const, their values are copied into every assembly that reads them at
    /// compile time, so a changed text reaches other assemblies only once they are rebuilt.
    /// </summary>
    public static class RegistrationErrorMessages
    {
        public const string DeviceRegistrationProhibited = "This device has been deactivated, and reactivation is prohibited.";
        public const string InvalidCode = "Invalid registration code. Please try again.";
        public const string InvalidOrganization = "Invalid organization. Please try again.";
        public const string InvalidProduct = "Unable to register because the specified product could not be found.";
        public const string NoRemainingLicenses = "Unable to register because there are no remaining licenses for your organization.";
        public const string OrganizationCodeNotSet = "Organization registration code is required. Please try again.";
        public const string OrganizationNotLicensedForProduct = "Unable to register because your organization is not licensed for this product.";
        public const string ProductNotSet = "Product is required for registration. Please try again.";
        public const string UnableToRegister = "Unable to register. Please try again.";
        public const string UniqueIdentifierNotSet = "Device unique identifier is required. Please try again.";
        public const string UnsupportedVersion = "This version of the app is not supported by your organization. Please upgrade.";
        /// <summary>
        /// WipeRequested matches the Description of RegistrationErrorCode.Wipe, and
        /// DeviceRegistrationProhibited that of DeviceRegistrationInactive, although the names
        /// differ.
        /// </summary>
        public const string WipeRequested = "Revocation of this devices registration was requested.";

    }
}
