namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Source of a physical inventory count line: 0 comes with the count file, 1 is a line added
    /// on the device, and Delete marks a deleted count.
    /// </summary>
    public enum PhysicalInventoryTransactionSourceType
    {
        Delete = 2
    }
}
