/*
 * Lists the reasons a registration or wipe call can fail, each with a user-facing message attached
 * through a Description attribute. The same texts also exist as constants in
 * RegistrationErrorMessages, and the two copies are separate, so editing one does not change the
 * other.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.MobileCore.Registration.Contracts
{
    public enum RegistrationErrorCode
    {
        /// <summary>
        /// Members take implicit values from zero in declaration order, so ErrorCodeNotSet is 0 and
        /// the enum's default; inserting or reordering members shifts the number of every later
        /// one.
        /// </summary>
        [Description("Unable to register. Please try again.")]
        ErrorCodeNotSet,
        /// <summary>
        /// ErrorCodeNotSet, NotFound and Unauthorized share one generic text, so the message alone
        /// cannot tell them apart.
        /// </summary>
        [Description("Unable to register. Please try again.")]
        NotFound,
        [Description("Unable to register. Please try again.")]
        Unauthorized,
        [Description("Device unique identifier is required. Please try again.")]
        DeviceUniqueIdNotSet,
        [Description("Organization registration code is required. Please try again.")]
        OrganizationRegistrationCodeNotSet,
        [Description("Invalid registration code. Please try again.")]
        InvalidOrganizationRegistrationCode,
        [Description("Unable to register because there are no remaining licenses for your organization.")]
        NoAvailableRegistrationSlotsForOrganization,
        [Description("Invalid organization. Please try again.")]
        InvalidOrganization,
        [Description("Revocation of this devices registration was requested.")]
        Wipe ,
        [Description("This device has been deactivated, and reactivation is prohibited.")]
        DeviceRegistrationInactive,
        [Description("Unable to register because the specified product could not be found.")]
        InvalidProduct ,
        [Description("Product is required for registration. Please try again.")]
        ProductNotSet ,
        [Description("Unable to register because your organization is not licensed for this product.")]
        OrganziationNotLicensed ,
        [Description("This version of the app is not supported by your organization. Please upgrade.")]
        UnsupportedVersion ,
    }
}
