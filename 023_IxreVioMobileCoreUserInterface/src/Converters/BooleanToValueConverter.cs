using System;
using System.Globalization;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Converters
{
    /// <summary>
    /// Gives one value for true and another for anything else (false, null or a non-boolean).
    /// Converting back gives true only for the true value.
    /// </summary>
    public abstract class BooleanToValueConverter<TValue> : IValueConverter
    {
        private readonly TValue mTrueValue;
        private readonly TValue mFalseValue;

        protected BooleanToValueConverter(TValue trueValue, TValue falseValue)
        {
            mTrueValue = trueValue;
            mFalseValue = falseValue;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag ? mTrueValue : mFalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, mTrueValue);
        }
    }
}
