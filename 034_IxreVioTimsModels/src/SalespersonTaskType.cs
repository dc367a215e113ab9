/*
 * Salesperson task kinds; NotSupported is set to -1, so CustomerTask is 0, the default value.
 */
namespace IxreVio.Tims.Models
{
    public enum SalespersonTaskType
    {
        NotSupported = -1,
        CustomerTask,
        SalesObjective
    }
}
