using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Provides the data that containes all the open records for a specific Customer.
    /// </summary>
    public class CylinderBalanceSummary
    {
        /// <summary>
        /// Represents BeginningBalance
        /// </summary>
        public int BeginningBalance { get; set; }

        /// <summary>
        /// Represents Contested
        /// </summary>
        public int Contested { get; set; }

        /// <summary>
        /// Represents CurrentCylinders
        /// </summary>
        public List<CylinderCurrent> CurrentCylinders { get; set; }

        /// <summary>
        /// Represents CustomerCode
        /// </summary>
        public string CustomerCode { get; set; }

        /// <summary>
        /// Represents CustomerOwned
        /// </summary>
        public int CustomerOwned { get; set; }

        /// <summary>
        /// Represents EndingBalance
        /// </summary>
        public int EndingBalance { get; set; }

        /// <summary>
        /// Represents Identity
        /// </summary>
        [IgnoreForSqliteTimsServices]
        public Guid Identity { get; set; }

        /// <summary>
        /// Represents Leases
        /// </summary>
        public int Leases { get; set; }

        /// <summary>
        /// Represents NetBalance
        /// </summary>
        public int NetBalance { get; set; }

        /// <summary>
        /// Represents RentalGroup
        /// </summary>
        public string RentalGroup { get; set; }

        /// <summary>
        /// Represents RentalGroupDescription
        /// </summary>
        public string RentalGroupDescription { get; set; }

        /// <summary>
        /// Represents Returns
        /// </summary>
        public int Returns { get; set; }

        /// <summary>
        /// Represents Ships
        /// </summary>
        public int Ships { get; set; }

        /// <summary>
        /// Default constructor for CylinderBalanceSummary
        /// </summary>
        public CylinderBalanceSummary()
        {
            // A new Identity is generated for every construction, including deserialization. The
            // value is excluded from the Sqlite/Tims services, so it distinguishes summaries only
            // within one loaded set. A summary for the same CustomerCode and RentalGroup gets a
            // different Identity each time it is retrieved.
            Identity = Guid.NewGuid();
        }
    }
}
