/*
 * Formats decimals and longs with a set number of decimal places: as culture currency, with a
 * literal dollar sign, or with custom patterns built from zeros.
 */
namespace IxreVio.MobileCore.Models.Extensions
{
    public static class DecimalExtensions
    {
        #region Format

        public static string ToDollarStringUsingDecimalPlaces(this decimal @decimal, int decimalPlaces)
        {
            var format = "C2";
            // Two decimals is the minimum, so 0 or 1 still gives C2 and 3 gives C3.
            if (decimalPlaces > 2)
            {
                format = $"C{decimalPlaces}";
            }
            return @decimal.ToString(format);
        }

        public static string ToFormattedPrice(this decimal dec, int decimalsInPrice = 2)
        {
            // For 2 the inner Format builds "${0:0.00}", so 5m gives "$5.00" whatever the
            // culture's currency.
            return string.Format(string.Format("${{0:0.{0}}}", new string('0', decimalsInPrice)), dec);
        }

        public static string ToString(this decimal @this, decimal decimals, string prefix = "", string suffix = "")
        {
            // decimals is truncated to int; 3 gives "{0}{1:0.000}{2}".
            return string.Format(string.Format("{{0}}{{1:0.{0}}}{{2}}", new string('0', (int)decimals)), prefix, @this, suffix);
        }

        public static string ToStringUsingDecimalPlaces(this decimal @decimal, int decimalPlaces = 0)
        {
            return @decimal.ToString(_ResolveStringFormat(decimalPlaces));
        }

        public static string ToStringUsingDecimalPlaces(this long @long, int decimalPlaces)
        {
            return @long.ToString(_ResolveStringFormat(decimalPlaces));
        }

        private static string _ResolveStringFormat(int decimalPlaces)
        {
            // 0 or less yields "0", a whole number; 3 yields "0.000".
            var result = "0";

            if (decimalPlaces > 0)
            {
                result = $"{result}.";
            }

            for (var dynamicDecimalPlace = 0; dynamicDecimalPlace < decimalPlaces; dynamicDecimalPlace++)
            {
                result = $"{result}0";
            }
            return result;
        }

        #endregion Format
    }
}
