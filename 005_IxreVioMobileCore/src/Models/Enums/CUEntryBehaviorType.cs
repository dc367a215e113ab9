/*
 * Input behaviors for an entry: alphanumeric, numeric, currency, telephone, zip code, or email.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum CUEntryBehaviorType
    {
        AlphaNumeric = 0,
        Numeric,
        Currency,
        Telephone,
        ZipCode,
        Email
    }
}
