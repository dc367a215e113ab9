/*
 * Extension helpers on DateTime: a month-level expiry check against today, and a conversion from a
 * nullable DateTime to a plain one.
 */
using System;

namespace IxreVio.MobileCore.Models.Extensions
{
    public static class DateTimeExtensions
    {
        #region ValidExpiration
        public static bool IsValidExpirationDate(this DateTime dateTime)
        {
            // Compares year and month only. The result is true only when the date's year-month is
            // after today's, so a date in the current month or earlier returns false.
            if (dateTime.Month <= DateTime.Today.Month && dateTime.Year >= DateTime.Today.Year || dateTime.Year < DateTime.Today.Year)
            {
                if (dateTime.Month <= DateTime.Today.Month)
                {
                    return dateTime.Year > DateTime.Today.Year;
                }
                return false;
            }
            return true;
        }
        #endregion

        #region NullableDateTime
        public static DateTime NullSafeDateTime(this DateTime? dateTime)
        {
            // Null becomes DateTime.MinValue.
            if (dateTime == null)
            {
                return DateTime.MinValue;
            }
            else
            {
                return dateTime ?? DateTime.MinValue;
            }
        }
        #endregion
    }
}
