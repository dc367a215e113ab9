/*
 * Sources of credit card data, each with an explicit numeric value from 0 to 7.
 */
namespace IxreVio.MobileCore.Models
{
    public enum CreditCardDataSourceType
    {
        ManualInput = 0,
        AutoPayFile = 1,
        Magtek = 2,
        IPDevice = 3,
        IPDeviceKeyed = 4,
        IPDeviceChip = 5,
        UnknownCardDataSource = 6,
        ClientTRoutD = 7
    }
}
