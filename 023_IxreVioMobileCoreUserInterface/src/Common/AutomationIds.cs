/*
 * Collects the string identifiers assigned as automation ids to UI elements, one constant per
 * element. Most use nameof, so each value equals the constant's own name;
 * FloatingLabelEntryClickableSvgImageView is the only one with a separate literal. The constants
 * are listed alphabetically by name, grouped by a page or control prefix, and every value differs
 * from every other.
 */
namespace IxreVio.MobileCore.UserInterface.Common
{
    /// <summary>
    /// Being const, these values are compiled into each assembly that references them, so changing
    /// one requires rebuilding those assemblies as well.
    /// </summary>
    public static class AutomationIds
    {
        /// <summary>
        /// With nameof, renaming a constant also changes its value. Anything that matches the
        /// literal text, such as "BaseLoginPageLoginButton", must change with it.
        /// </summary>
        public const string BaseLoginPageAppLogoImage = nameof(BaseLoginPageAppLogoImage);
        public const string BaseLoginPageInitialsEntry = nameof(BaseLoginPageInitialsEntry);
        public const string BaseLoginPageLoginButton = nameof(BaseLoginPageLoginButton);
        public const string BaseLoginPagePasswordEntry = nameof(BaseLoginPagePasswordEntry);
        public const string BaseLoginPageUseAppPasswordLabel = nameof(BaseLoginPageUseAppPasswordLabel);
        public const string BaseLoginPageUserNameEntry = nameof(BaseLoginPageUserNameEntry);
        /// <summary>
        /// Registration page identifiers follow the same Base prefix scheme as the login page group
        /// above.
        /// </summary>
        public const string BaseRegistrationPageAppLogoImage = nameof(BaseRegistrationPageAppLogoImage);
        public const string BaseRegistrationPageContinueFrame = nameof(BaseRegistrationPageContinueFrame);
        public const string BaseRegistrationPageDeviceNicknameEntry = nameof(BaseRegistrationPageDeviceNicknameEntry);
        public const string BaseRegistrationPagePhoneNumberEntry = nameof(BaseRegistrationPagePhoneNumberEntry);
        public const string BaseRegistrationPageRegistrationCodeEntry = nameof(BaseRegistrationPageRegistrationCodeEntry);
        public const string ClickableLabelEntryClickableLabelSimple = nameof(ClickableLabelEntryClickableLabelSimple);
        /// <summary>
        /// This value is a literal that differs from the constant name. Renaming the constant
        /// leaves "FloatingLabelEntrySvgImage" unchanged, and editing the literal does not rename
        /// the constant.
        /// </summary>
        public const string FloatingLabelEntryClickableSvgImageView = "FloatingLabelEntrySvgImage";
        public const string FloatingLabelEntryCuEntry = nameof(FloatingLabelEntryCuEntry);
        public const string FloatingLabelEntryLabel = nameof(FloatingLabelEntryLabel);
        /// <summary>
        /// Identifiers for the shared button group and navigation bar controls, named by control
        /// and then by element.
        /// </summary>
        public const string StandardButtonGroupCancelButton = nameof(StandardButtonGroupCancelButton);
        public const string StandardButtonGroupGrid = nameof(StandardButtonGroupGrid);
        public const string StandardButtonGroupSaveButton = nameof(StandardButtonGroupSaveButton);
        public const string StandardNavigationBarGridBackArrowClickableGrid = nameof(StandardNavigationBarGridBackArrowClickableGrid);
        public const string StandardNavigationBarGridLeftMenuIconClickableGrid = nameof(StandardNavigationBarGridLeftMenuIconClickableGrid);
        public const string StandardNavigationBarGridPageTitleLabel = nameof(StandardNavigationBarGridPageTitleLabel);
        public const string StandardNavigationBarGridRightIconClickableGrid = nameof(StandardNavigationBarGridRightIconClickableGrid);
        public const string StandardNavigationBarGridRightTextLabel = nameof(StandardNavigationBarGridRightTextLabel);
        /// <summary>
        /// The largest group, one identifier per element on the credentials page, including the
        /// pickers, entries, image views and layouts that hold them.
        /// </summary>
        public const string TedCredentialsPageApplicationModePicker = nameof(TedCredentialsPageApplicationModePicker);
        public const string TedCredentialsPageAppModeStackLayout = nameof(TedCredentialsPageAppModeStackLayout);
        public const string TedCredentialsPageBranchIdClickableSvgImageView = nameof(TedCredentialsPageBranchIdClickableSvgImageView);
        public const string TedCredentialsPageBranchIdEntry = nameof(TedCredentialsPageBranchIdEntry);
        public const string TedCredentialsPageContinueClickableFrame = nameof(TedCredentialsPageContinueClickableFrame);
        public const string TedCredentialsPageDriverBranchStackLayout = nameof(TedCredentialsPageDriverBranchStackLayout);
        public const string TedCredentialsPageDriverIdClickableSvgImageView = nameof(TedCredentialsPageDriverIdClickableSvgImageView);
        public const string TedCredentialsPageDriverIdEntry = nameof(TedCredentialsPageDriverIdEntry);
        public const string TedCredentialsPageRegionClickableSvgImageView = nameof(TedCredentialsPageRegionClickableSvgImageView);
        public const string TedCredentialsPageRegionEntry = nameof(TedCredentialsPageRegionEntry);
        public const string TedCredentialsPageRegionStackLayout = nameof(TedCredentialsPageRegionStackLayout);
        public const string TedCredentialsPageRouteDatePicker = nameof(TedCredentialsPageRouteDatePicker);
        public const string TedCredentialsPageRouteDateStackLayout = nameof(TedCredentialsPageRouteDateStackLayout);
        public const string TedCredentialsPageShipDatePicker = nameof(TedCredentialsPageShipDatePicker);
        public const string TedCredentialsPageShipDateStackLayout = nameof(TedCredentialsPageShipDateStackLayout);
        public const string TedCredentialsPageTruckIdClickableSvgImageView = nameof(TedCredentialsPageTruckIdClickableSvgImageView);
        public const string TedCredentialsPageTruckIdEntry = nameof(TedCredentialsPageTruckIdEntry);
        public const string TedCredentialsPageTruckStackLayout = nameof(TedCredentialsPageTruckStackLayout);
        public const string TedCredentialsPageVerifyClickableFrame = nameof(TedCredentialsPageVerifyClickableFrame);
        /// <summary>
        /// A new identifier should keep the prefix-then-element naming and the alphabetical order,
        /// and must not repeat an existing value.
        /// </summary>
        public const string TedMenuPageGrid = nameof(TedMenuPageGrid);
        public const string TedPinPageValidityStackLayout = nameof(TedPinPageValidityStackLayout);
    }
}
