/*
 * Wraps a CustomerAutoPay for SQLite storage, keyed by CreditCardAutoPayId as text, with the
 * CustomerId as text passed as the second value.
 */
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.Models;
using Newtonsoft.Json;

namespace IxreVio.Tims.DataAccess
{
    public class CustomerAutoPayEntity : BaseEntityIndexed<CustomerAutoPay>
    {
        public CustomerAutoPayEntity() : base() { }

        public CustomerAutoPayEntity(CustomerAutoPay autopay)
            : base(autopay, autopay.CreditCardAutoPayId.ToString(), autopay.CustomerId.ToString()) { }

        /// <summary>
        /// Must stay in step with the constructor's key derivation.
        /// </summary>
        public void UpdateModel(CustomerAutoPay autopay)
        {
            base.ResetModel(autopay, autopay.CreditCardAutoPayId.ToString(), autopay.CustomerId.ToString());
        }
    }
}
