using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Holder for basic family code contract information
    /// </summary>
    public class FamilyCodeContract : IContract
    {
        /// <summary>
        /// The contract expiration date
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// The family code
        /// </summary>
        public string FamilyCode { get; set; }

        /// <summary>
        /// The last chnage date of the contract
        /// </summary>
        public DateTime? LastChangeDate { get { return null; } set { } }

        /// <summary>
        /// The contract start date
        /// </summary>
        public DateTime? StartDate { get { return StartingDate; } set { } }

        /// <summary>
        /// Starting date of the contract
        /// </summary>
        public DateTime? StartingDate { get; set; }
    }
}
