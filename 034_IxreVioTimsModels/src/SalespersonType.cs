/*
 * Three salesperson types, holding the values 0, 1 and 2 in order.
 */
namespace IxreVio.Tims.Models
{
    public enum SalespersonType
    {
        Salesperson1,
        Salesperson2,
        Salesperson3
    }
}
