/*
 * Selects whether the cylinder summary groups by rental group, cylinder item or tag ID.
 */
namespace IxreVio.Tims.ViewModels
{
    public enum CylinderSummaryPageMode
    {
        RentalGroup,
        CylinderItem,
        TagId
    }
}
