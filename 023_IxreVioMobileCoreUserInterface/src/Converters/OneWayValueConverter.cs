using System;
using System.Globalization;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Converters
{
    /// <summary>
    /// A converter for bindings that only read from the view model.
    /// </summary>
    public abstract class OneWayValueConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException($"{GetType().Name} converts one way only.");
        }
    }
}
