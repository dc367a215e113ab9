using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Converters
{
    public class InvertedBooleanConverter : BooleanToValueConverter<bool>
    {
        public InvertedBooleanConverter() : base(false, true) { }
    }

    /// <summary>
    /// Item spacing: 10 while the keyboard is up, 40 otherwise.
    /// </summary>
    public class BooleanDecimal40To10Converter : BooleanToValueConverter<double>
    {
        public BooleanDecimal40To10Converter() : base(10.0, 40.0) { }
    }

    /// <summary>
    /// Row height: Auto when true (the row shrinks to its content), one star otherwise.
    /// </summary>
    public class BooleanToGridLengthAutoConverter : BooleanToValueConverter<GridLength>
    {
        public BooleanToGridLengthAutoConverter() : base(GridLength.Auto, GridLength.Star) { }
    }

    /// <summary>
    /// Text colour of a field that is required (red) or not (light gray).
    /// </summary>
    public class BoolTextRequiredColorConverter : BooleanToValueConverter<Color>
    {
        public BoolTextRequiredColorConverter() : base(AppColors.Red, AppColors.GrayLight) { }
    }

    /// <summary>
    /// Label of the scan button: STOP SCAN while the scanner is on, START SCAN otherwise.
    /// </summary>
    public class IsScanningToTextConverter : BooleanToValueConverter<string>
    {
        public IsScanningToTextConverter() : base("STOP SCAN", "START SCAN") { }
    }

    /// <summary>
    /// A list row is shaded very light gray while its tap command runs.
    /// </summary>
    public class ListViewGridBackgroundColorConverter : BooleanToValueConverter<Color>
    {
        public ListViewGridBackgroundColorConverter() : base(AppColors.GrayVeryLight, AppColors.Transparent) { }
    }

    /// <summary>
    /// Side bar of a list row: the usual light blue when the row can be selected, very light gray
    /// when it cannot.
    /// </summary>
    public class ListViewSideBarSelectableColorConverter : BooleanToValueConverter<Color>
    {
        public ListViewSideBarSelectableColorConverter() : base(AppColors.BlueLight, AppColors.GrayVeryLight) { }
    }

    /// <summary>
    /// A note made on this device can be selected; the side bar shows it as the list rows do.
    /// </summary>
    public class NoteListViewSideBarSelectableColorConverter : ListViewSideBarSelectableColorConverter
    {
    }

    /// <summary>
    /// Side bar of a list row: light blue when the row is valid, red when it is not.
    /// </summary>
    public class ListViewSideBarValidityColorConverter : BooleanToValueConverter<Color>
    {
        public ListViewSideBarValidityColorConverter() : base(AppColors.BlueLight, AppColors.Red) { }
    }

    /// <summary>
    /// Side bar of a list row: red when the row carries a warning, light blue otherwise.
    /// </summary>
    public class ListViewSideBarWarningColorConverter : BooleanToValueConverter<Color>
    {
        public ListViewSideBarWarningColorConverter() : base(AppColors.Red, AppColors.BlueLight) { }
    }

    /// <summary>
    /// Only a note made on this device can be selected.
    /// </summary>
    public class NoteCanBeSelectedConverter : BooleanToValueConverter<bool>
    {
        public NoteCanBeSelectedConverter() : base(true, false) { }
    }

    /// <summary>
    /// The expand arrow turns half round while its details are shown.
    /// </summary>
    public class ShowHideToRotationConverter : BooleanToValueConverter<double>
    {
        public ShowHideToRotationConverter() : base(180.0, 0.0) { }
    }

    /// <summary>
    /// Save label colour as StandardButtonGroup draws it: orange when saving is possible, gray when
    /// not.
    /// </summary>
    public class BooleanSaveButtonTextColorConverter : BooleanToValueConverter<Color>
    {
        public BooleanSaveButtonTextColorConverter() : base(AppColors.OrangeTims, AppColors.Gray) { }
    }

    /// <summary>
    /// Save label colour for a flag that blocks saving: gray when set, orange otherwise.
    /// </summary>
    public class InvertedBooleanSaveButtonTextColorConverter : BooleanToValueConverter<Color>
    {
        public InvertedBooleanSaveButtonTextColorConverter() : base(AppColors.Gray, AppColors.OrangeTims) { }
    }

    /// <summary>
    /// A ship via that is defined reads black, one that is not reads gray.
    /// </summary>
    public class ShipViaDescriptionTextColorConverter : BooleanToValueConverter<Color>
    {
        public ShipViaDescriptionTextColorConverter() : base(AppColors.Black, AppColors.Gray) { }
    }

    /// <summary>
    /// Component lines are indented by 10 under their parent line, as in OrderLinePaymentDetails.
    /// </summary>
    public class OrderLinePaymentDetailsComponentMarginConverter : BooleanToValueConverter<Thickness>
    {
        public OrderLinePaymentDetailsComponentMarginConverter() : base(new Thickness(10, 0, 0, 0), new Thickness(0)) { }
    }

    /// <summary>
    /// The page title keeps clear of the navigation bar icons (25 plus the icons' padding) while
    /// one is shown.
    /// </summary>
    public class NavBarTitleBoolToMarginConverter : BooleanToValueConverter<Thickness>
    {
        public NavBarTitleBoolToMarginConverter() : base(new Thickness(AppStyles.DeviceIconSize25 + 10, 0), new Thickness(5, 0)) { }
    }
}
