using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Represents a Rebate
    /// </summary>
    public class RebateContract : IContract
    {
        /// <summary>
        /// Represents Contract
        /// </summary>
        public string Contract { get; set; }

        /// <summary>
        /// Represents ContractType
        /// </summary>
        public RebateContractType ContractType { get; set; }

        /// <summary>
        /// Represents Cost
        /// </summary>
        public decimal Cost { get; set; }

        /// <summary>
        /// Represents ExpirationDate
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Represents LastChangeDate
        /// </summary>
        public DateTime? LastChangeDate { get; set; }

        /// <summary>
        /// Represents Part
        /// </summary>
        public string Part { get; set; }

        /// <summary>
        /// Represents PriceFactor
        /// </summary>
        public decimal PriceFactor { get; set; }

        /// <summary>
        /// Represents RebateAmount
        /// </summary>
        public decimal RebateAmount { get; set; }

        /// <summary>
        /// Represents RebateCalculationType
        /// </summary>
        public RebateCalculationType RebateCalculationType { get; set; }

        /// <summary>
        /// Represents RebateId
        /// </summary>
        public Guid RebateId { get; set; }

        /// <summary>
        /// Represents RebatePercent
        /// </summary>
        public decimal RebatePercent { get; set; }

        /// <summary>
        /// Represents StartDate
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Represents Supplier
        /// </summary>
        public string Supplier { get; set; }

        /// <summary>
        /// Represents TransportationCost
        /// </summary>
        public decimal TransportationCost { get; set; }

        /// <summary>
        /// Represents UnitOfMeasure
        /// </summary>
        public string UnitOfMeasure { get; set; }

        /// <summary>
        /// Represents VendorName
        /// </summary>
        public string VendorName { get; set; }

        /// <summary>
        /// Represents VendorNumber
        /// </summary>
        public string VendorNumber { get; set; }
    }
}
