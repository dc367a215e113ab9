/*
 * Enumerates four return-full options, with No as the default value 0.
 */
namespace IxreVio.MobileCore.Core
{
    public enum ReturnFullType
    {
        No,

        CustomerRequestsCredit,

        DriverBorrowed,

        Other
    }
}
