/*
 * Who owns a cylinder, from distributor to loaner, or whether ownership is suspect.
 */
namespace IxreVio.MobileCore.Models.Enums
{
    public enum CylinderOwnershipTypes
    {
        DistributorOwned = 0,
        CustomerOwned = 1,
        VendorOwned = 2,
        ExchangeOwned = 3,
        Loaner = 4,
        Suspect = 5
    }
}
