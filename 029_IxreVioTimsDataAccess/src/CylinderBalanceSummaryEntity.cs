/*
 * Wraps a CylinderBalanceSummary for SQLite storage, keyed by its Identity as text, with its
 * CustomerCode given as the second value.
 */
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class CylinderBalanceSummaryEntity : BaseEntityIndexed<CylinderBalanceSummary>
    {
        public CylinderBalanceSummaryEntity() : base() { }

        public CylinderBalanceSummaryEntity(CylinderBalanceSummary cylinderBalanceSummary)
            : base(cylinderBalanceSummary, cylinderBalanceSummary.Identity.ToString(), cylinderBalanceSummary.CustomerCode) { }

        /// <summary>
        /// Uses the same derivation as the constructor, so the key changes only if Identity
        /// changes.
        /// </summary>
        public void UpdateModel(CylinderBalanceSummary cylinderBalanceSummary)
        {
            base.ResetModel(cylinderBalanceSummary, cylinderBalanceSummary.Identity.ToString(), cylinderBalanceSummary.CustomerCode);
        }
    }
}
