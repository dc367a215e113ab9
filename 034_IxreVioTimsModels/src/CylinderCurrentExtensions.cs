/*
 * Turns a CylinderCurrent's integer RentalMethod into the name of the matching RentalMethodTypes
 * member. Each case returns ToString of its member, so the text is the member name exactly as
 * declared, for example "MonthlyDemurrage". Any value outside the ten listed cases returns an
 * empty string rather than a number.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public static class CylinderCurrentExtensions
    {
        public static string FormattedRentalMethod(this CylinderCurrent cylinderCurrent)
        {
            string formattedRentalMethod = string.Empty;
            // Casting an int to an enum does not check that the value is defined, so an undefined
            // integer simply matches no case and the result stays empty.
            switch ((RentalMethodTypes)cylinderCurrent.RentalMethod)
            {
                case RentalMethodTypes.NotApplicable:
                    formattedRentalMethod = RentalMethodTypes.NotApplicable.ToString();
                    break;
                case RentalMethodTypes.Monthly:
                    formattedRentalMethod = RentalMethodTypes.Monthly.ToString();
                    break;
                case RentalMethodTypes.MonthlyDemurrage:
                    formattedRentalMethod = RentalMethodTypes.MonthlyDemurrage.ToString();
                    break;
                case RentalMethodTypes.PeakMonthly:
                    formattedRentalMethod = RentalMethodTypes.PeakMonthly.ToString();
                    break;
                case RentalMethodTypes.PeakMonthlyDemurrage:
                    formattedRentalMethod = RentalMethodTypes.PeakMonthlyDemurrage.ToString();
                    break;
                case RentalMethodTypes.SpecialMontlyDemurrage:
                    formattedRentalMethod = RentalMethodTypes.SpecialMontlyDemurrage.ToString();
                    break;
                case RentalMethodTypes.Daily:
                    formattedRentalMethod = RentalMethodTypes.Daily.ToString();
                    break;
                case RentalMethodTypes.DailyDemurrage:
                    formattedRentalMethod = RentalMethodTypes.DailyDemurrage.ToString();
                    break;
                case RentalMethodTypes.PeakDaily:
                    formattedRentalMethod = RentalMethodTypes.PeakDaily.ToString();
                    break;
                case RentalMethodTypes.NoRent:
                    formattedRentalMethod = RentalMethodTypes.NoRent.ToString();
                    break;
            }
            // Still an empty string when no case matched.
            return formattedRentalMethod;
        }
    }
}
