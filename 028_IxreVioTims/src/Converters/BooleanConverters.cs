using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Converters;
using Xamarin.Forms;

namespace IxreVio.Tims.Converters
{
    /// <summary>
    /// Radio button image of an option: filled when chosen.
    /// </summary>
    public class BooleanToRadioImageConverter : BooleanToValueConverter<string>
    {
        public BooleanToRadioImageConverter() : base(SvgCoreImageFiles.RadioButtonOn, SvgCoreImageFiles.RadioButtonOff) { }
    }

    /// <summary>
    /// Caption of a tab or mode: blue while it is the current one, gray otherwise.
    /// </summary>
    public class BooleanToGrayBlueTextColorConverter : BooleanToValueConverter<Color>
    {
        public BooleanToGrayBlueTextColorConverter() : base(AppColors.BlueTims, AppColors.Gray) { }
    }

    /// <summary>
    /// Text of a filter option: blue while the option is applied, black otherwise.
    /// </summary>
    public class BooleanToTextColorConverter : BooleanToValueConverter<Color>
    {
        public BooleanToTextColorConverter() : base(AppColors.BlueTims, AppColors.Black) { }
    }

    /// <summary>
    /// A tappable label reads orange while it can be used and gray while it can't.
    /// </summary>
    public class IsEnabledToColorConverter : BooleanToValueConverter<Color>
    {
        public IsEnabledToColorConverter() : base(AppColors.OrangeTims, AppColors.Gray) { }
    }

    /// <summary>
    /// Side bar of a scan row: blue while the scan is being matched, red once it has failed to
    /// match, as in the scan view cells.
    /// </summary>
    public class MatchInProgressToColorConverter : BooleanToValueConverter<Color>
    {
        public MatchInProgressToColorConverter() : base(AppColors.BlueTims, AppColors.Red) { }
    }

    /// <summary>
    /// A note card is drawn as a list row: only a note made on this device can be selected.
    /// </summary>
    public class NoteCardViewColorConverter : ListViewSideBarSelectableColorConverter
    {
    }

    /// <summary>
    /// Placeholder of a purchase order entry: red when the order needs one.
    /// </summary>
    public class PurchaseOrderRequiredToTextColorConverter : BooleanToValueConverter<Color>
    {
        public PurchaseOrderRequiredToTextColorConverter() : base(AppColors.Red, AppColors.GrayLight) { }
    }

    public class PurchaseOrderRequiredToTextConverter : BooleanToValueConverter<string>
    {
        public PurchaseOrderRequiredToTextConverter() : base("Purchase order required", "Purchase order") { }
    }

    public class GasPurchaseOrderRequiredToTextConverter : BooleanToValueConverter<string>
    {
        public GasPurchaseOrderRequiredToTextConverter() : base("Gas purchase order required", "Gas purchase order") { }
    }

    /// <summary>
    /// Box behind a menu mode's icon: opaque when set, dimmed otherwise.
    /// </summary>
    public class BooleanToModeBoxViewOpacityConverter : BooleanToValueConverter<double>
    {
        public BooleanToModeBoxViewOpacityConverter() : base(1.0, 0.3) { }
    }
}
