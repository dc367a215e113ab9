/*
 * Switches the customers page between the user's own customers and all customers.
 */
namespace IxreVio.Tims.ViewModels
{
    public enum CustomersPageMode
    {
        MyCustomers,
        AllCustomers
    }
}
