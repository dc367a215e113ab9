/*
 * Names five data sets: application and cylinder configuration, trucks, locations and physical
 * inventory.
 */
namespace IxreVio.Tims.ViewModels
{
    public enum DataSetType
    {
        ApplicationConfiguration,
        CylinderConfiguration,
        Trucks,
        Locations,
        PhysicalInventory
    }
}
