using IxreVio.MobileCore.Interfaces.Sqlite;
using System.Collections.Generic;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Local store of customer and prospect records; IsProspect tells prospects from customers.
    /// </summary>
    public interface ICustomerDataAccess : IDataAccessBase<Customer>
    {
        List<Customer> SelectMyCustomers();

        List<Customer> SelectMyProspects();
    }
}
