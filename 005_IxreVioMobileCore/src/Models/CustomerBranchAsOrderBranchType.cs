/*
 * Whether the customer branch acts as origination, destination, both, or neither order branch.
 */
namespace IxreVio.MobileCore.Models
{
    public enum CustomerBranchAsOrderBranchType
    {
        No = 0,
        Origination = 1,
        Destination = 2,
        Both = 3
    }
}
