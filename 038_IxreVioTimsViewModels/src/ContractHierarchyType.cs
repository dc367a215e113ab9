/*
 * Lists contract hierarchy codes with explicit, non-contiguous values, so an integer maps to a
 * named member only when it equals one of these codes exactly.
 */
namespace IxreVio.Tims.ViewModels
{
    public enum ContractHierarchyType
    {
        FutureSingleLocation = 10,
        FutureAllLocations = 11,
        RegularSingleLocation = 20,
        RegularAllLocations = 21,
        SupplierDiscount = 40,
        SupplierOnly = 41,
        DiscountOnly = 42,
        ProductCategory = 60,
        BulkCode = 66,
        FamilyCode = 70,
        CylinderRental = 900,
        TaxCode = 903,
        UnitOfMeasure = 904,
        DeliveryCharge = 905,
        GuaranteedQuantity = 906,
        FutureRebate = 908,
        Rebate = 909
    }
}
