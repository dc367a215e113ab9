/*
 * Lists contract kinds with display labels, valued 1 to 14; no member is 0, so the default value
 * of the type matches no named member.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.ViewModels
{
    public enum ContractType
    {
        [Description("Bulk Code")]
        BulkCode = 1,
        [Description("Cylinder Rental")]
        CylinderRental = 2,
        [Description("Delivery Charge")]
        DeliveryCharge = 3,
        [Description("Supplier/Discount")]
        Discount = 4,
        [Description("Family Code")]
        FamilyCode = 5,
        [Description("Guaranteed Quantity")]
        GuaranteedQuantity = 6,
        [Description("Noun Code")]
        NounCode = 7,
        /// <summary>
        /// Price and Future are labelled as regular and future location contracts, so their names
        /// and labels differ.
        /// </summary>
        [Description("Regular - Location")]
        Price = 8,
        [Description("Future - Location")]
        Future = 9,
        [Description("Product Category")]
        ProductCategory = 10,
        [Description("Rebate")]
        Rebate = 11,
        [Description("Tax Code")]
        TaxCode = 12,
        [Description("UOM Conversion")]
        UomConvert = 13,
        [Description("Volume")]
        Volume = 14
    }
}
