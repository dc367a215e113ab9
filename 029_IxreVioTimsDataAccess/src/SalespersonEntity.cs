/*
 * Wraps a Salesperson for SQLite storage keyed directly by its Number string, which both the
 * constructor and UpdateModel pass unchanged.
 */
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class SalespersonEntity : BaseEntity<Salesperson>
    {
        public SalespersonEntity() : base() { }

        public SalespersonEntity(Salesperson salesperson)
            : base(salesperson, salesperson.Number) { }

        public void UpdateModel(Salesperson salesperson)
        {
            base.ResetModel(salesperson, salesperson.Number);
        }
    }
}
