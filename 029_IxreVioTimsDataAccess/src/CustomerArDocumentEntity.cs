/*
 * Wraps a CustomerArDocument for SQLite storage, passing its Identity as text for the key and its
 * CustomerCode as the second value.
 */
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class CustomerArDocumentEntity : BaseEntityIndexed<CustomerArDocument>
    {
        public CustomerArDocumentEntity() : base() { }

        public CustomerArDocumentEntity(CustomerArDocument document)
            : base(document, document.Identity.ToString(), document.CustomerCode) { }

        /// <summary>
        /// Derives both values exactly as the constructor does, so changing one derivation means
        /// changing the other.
        /// </summary>
        public void UpdateModel(CustomerArDocument document)
        {
            base.ResetModel(document, document.Identity.ToString(), document.CustomerCode);
        }
    }
}
