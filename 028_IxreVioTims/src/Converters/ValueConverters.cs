using System;
using System.Collections.Generic;
using System.Globalization;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Converters;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Converters
{
    /// <summary>
    /// The map button shows when the customer has an address of the wanted type to map.
    /// </summary>
    public class AddressToMapTypeToBooleanConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is AddressToMapType type && type != AddressToMapType.None;
        }
    }

    /// <summary>
    /// Opaque when true; otherwise the opacity given as the parameter, e.g. 0.2.
    /// </summary>
    public class BooleanToOpacityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag ? 1.0 : System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// True when the value is the enum member given as the parameter (the member or its name);
    /// checking an option back sets the value to that member.
    /// </summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && value.ToString() == parameter?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag ? Enum.Parse(targetType, parameter.ToString()) : Binding.DoNothing;
        }
    }

    /// <summary>
    /// Caption of a master page's tab: blue when the page's mode is the tab's mode (the parameter),
    /// gray otherwise; modes compare by number.
    /// </summary>
    public class MasterPageModeToTextColorConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && parameter != null && System.Convert.ToInt32(value) == System.Convert.ToInt32(parameter) ? AppColors.BlueTims : AppColors.Gray;
        }
    }

    /// <summary>
    /// Text that is missing, or stands in for missing information like "(No billing address on
    /// file)", reads gray.
    /// </summary>
    public class MissingInformationTextColorConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value?.ToString();
            return string.IsNullOrWhiteSpace(text) || text.StartsWith("(") ? AppColors.Gray : AppColors.Black;
        }
    }

    /// <summary>
    /// Side bar of a quick order search row by HandheldCanByTappedState: light blue when it can be
    /// tapped, red for a stopped suspended customer, very light gray otherwise.
    /// </summary>
    public class QuickOrderSideBarColorConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var state = System.Convert.ToInt32(value);
            return state == (int)HandheldCanByTappedState.Yes ? AppColors.BlueLight
                : state == (int)HandheldCanByTappedState.SuspendedCustomerStopEntry ? AppColors.Red
                : AppColors.GrayVeryLight;
        }
    }

    /// <summary>
    /// True is the good state: it shows in the colour given as the parameter; false shows red.
    /// </summary>
    public class IsOppositeErrorToColorConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag ? (Color)parameter : AppColors.Red;
        }
    }

    /// <summary>
    /// Badge count of the pickup reason icon: 1 once a reason is chosen.
    /// </summary>
    public class PickupReasonCodeToIntConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrWhiteSpace(value?.ToString()) ? 0 : 1;
        }
    }

    /// <summary>
    /// A pickup reason can be given when the line needs one or may have one.
    /// </summary>
    public class PickupReasonCodeRequirementToIsEnabledConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is PickupReasonCodeRequirement requirement
                   && requirement != PickupReasonCodeRequirement.NotNeeded && requirement != PickupReasonCodeRequirement.Removed;
        }
    }

    /// <summary>
    /// The pickup reason icon is dimmed while no reason can be given.
    /// </summary>
    public class PickupReasonCodeRequirementToOpacityConverter : PickupReasonCodeRequirementToIsEnabledConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)base.Convert(value, targetType, parameter, culture) ? 1.0 : 0.3;
        }
    }

    /// <summary>
    /// Runs the state test given as the parameter on a tracking information's validity state.
    /// </summary>
    public class TrackingInfoValidityToBooleanConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is TrackingInfoValidityState state && ((Func<TrackingInfoValidityState, bool>)parameter)(state);
        }
    }

    /// <summary>
    /// The identifier entry turns light red while the identifier is invalid or still required.
    /// </summary>
    public class TrackingInfoValidityToColorConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case TrackingInfoValidityState.Invalid:
                case TrackingInfoValidityState.SecondaryKeyInvalid:
                case TrackingInfoValidityState.Required:
                case TrackingInfoValidityState.RequiredDeliveryPickup:
                    return AppColors.RedLight;
                default:
                    return AppColors.Transparent;
            }
        }
    }

    /// <summary>
    /// The quantity entry turns light red while the quantity is invalid.
    /// </summary>
    public class TrackingInfoQtyValidityToColorConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is TrackingInfoValidityState.InvalidQuantity ? AppColors.RedLight : AppColors.Transparent;
        }
    }

    /// <summary>
    /// Shows a stored fraction as a percent with DecimalDigits places (0.125 as 12.5) and stores
    /// what is typed as a fraction again; text that isn't a number is not stored.
    /// </summary>
    public class DecimalFractionToPercentConverter : IValueConverter
    {
        public int? DecimalDigits { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return decimal.TryParse(value?.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out var fraction)
                ? (fraction * 100).ToString(DecimalDigits.HasValue ? "F" + DecimalDigits : "0.##########", CultureInfo.InvariantCulture)
                : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrWhiteSpace(value?.ToString()))
                return string.Empty;

            return decimal.TryParse(value.ToString(), NumberStyles.Number, CultureInfo.InvariantCulture, out var percent)
                ? (percent / 100).ToString(CultureInfo.InvariantCulture)
                : Binding.DoNothing;
        }
    }

    public class BackorderTypeToTextConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as Enum)?.ToDescription();
        }
    }

    /// <summary>
    /// Caption of the price, naming where it comes from, e.g. "MANUAL PRICE".
    /// </summary>
    public class PriceSourceTypeToPricePromptConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return $"{(value as Enum)?.ToDescription()} PRICE".ToUpperInvariant().Trim();
        }
    }

    /// <summary>
    /// True when the line's price comes from the source given as the parameter.
    /// </summary>
    public class PricingSourceTypeToBooleanConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }
    }

    /// <summary>
    /// True when the page's errors hold one for the field given as the parameter.
    /// </summary>
    public class CylinderFieldTypeErrorToBooleanConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IDictionary<CylinderFieldType, ErrorInfo> errors && errors.ContainsKey((CylinderFieldType)parameter);
        }
    }

    /// <summary>
    /// The error text of the field given as the parameter, or null when it has none.
    /// </summary>
    public class CylinderFieldTypeErrorToStringConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IDictionary<CylinderFieldType, ErrorInfo> errors && errors.TryGetValue((CylinderFieldType)parameter, out var error)
                ? error.Description
                : null;
        }
    }
}
