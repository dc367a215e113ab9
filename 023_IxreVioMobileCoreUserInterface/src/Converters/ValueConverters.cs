using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using IxreVio.MobileCore.Models.Extensions;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Converters
{
    /// <summary>
    /// Visible when the value's text is not empty; null and "" hide the element.
    /// </summary>
    public class StringToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value?.ToString());
        }
    }

    /// <summary>
    /// The opposite of StringToVisibilityConverter: visible only while the value's text is empty,
    /// for the "none provided" labels.
    /// </summary>
    public class InvertedStringToVisibilityConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.IsNullOrEmpty(value?.ToString());
        }
    }

    /// <summary>
    /// True when the value is a sequence with at least one item.
    /// </summary>
    public class EnumerableIsNotEmptyConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IEnumerable enumerable && enumerable.GetEnumerator().MoveNext();
        }
    }

    /// <summary>
    /// The first message of a validatable value's error list, or null when there is none.
    /// </summary>
    public class FirstValidationErrorConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as IEnumerable<string>)?.FirstOrDefault();
        }
    }

    /// <summary>
    /// True for a count above zero.
    /// </summary>
    public class IntToBooleanConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && System.Convert.ToInt32(value) > 0;
        }
    }

    /// <summary>
    /// True when the order totals more than zero, so there is something to pay.
    /// </summary>
    public class OrderTotalToBooleanConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && System.Convert.ToDecimal(value) > 0;
        }
    }

    /// <summary>
    /// An amount as a price, e.g. 12.5 gives "$12.50".
    /// </summary>
    public class PricingAmountToStringConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToDecimal(value).ToFormattedPrice();
        }
    }

    /// <summary>
    /// Image of the bytes (e.g. a signature), or null when there are none.
    /// </summary>
    public class BytesToImageSourceConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is byte[] bytes && bytes.Length > 0 ? ImageSource.FromStream(() => new MemoryStream(bytes)) : null;
        }
    }

    /// <summary>
    /// True when the page's mode is the tab's mode given as the parameter; modes compare by their
    /// number, so an int PageMode matches an enum parameter.
    /// </summary>
    public class TabPageModeToBooleanConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && parameter != null && System.Convert.ToInt32(value) == System.Convert.ToInt32(parameter);
        }
    }

    /// <summary>
    /// The active tab (see TabPageModeToBooleanConverter) is opaque, the others dimmed to 0.3 as in
    /// CUTab.
    /// </summary>
    public class TabPageModeToOpacityConverter : TabPageModeToBooleanConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)base.Convert(value, targetType, parameter, culture) ? 1.0 : 0.3;
        }
    }

    /// <summary>
    /// True when every value is true.
    /// </summary>
    public class AllTrueMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values != null && values.All(value => value is bool flag && flag);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// True when every value is false.
    /// </summary>
    public class AllFalseMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values != null && values.All(value => value is bool flag && !flag);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
