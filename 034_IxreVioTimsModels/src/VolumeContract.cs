using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Container for customer volume contract information
    /// </summary>
    public class VolumeContract : IContract
    {
        /// <summary>
        /// Represents ContractType
        /// </summary>
        public ContractType ContractType { get; set; }

        /// <summary>
        /// Represents ExpirationDate
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Represents LastChangeDate
        /// </summary>
        public DateTime? LastChangeDate { get; set; }

        /// <summary>
        /// Represents Location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Represents MasterCustomerNumber
        /// </summary>
        public string MasterCustomerNumber { get; set; }

        /// <summary>
        /// Represents MonthlyBillingPart
        /// </summary>
        public string MonthlyBillingPart { get; set; }

        /// <summary>
        /// Represents MonthlyBillingSupplier
        /// </summary>
        public string MonthlyBillingSupplier { get; set; }

        /// <summary>
        /// Represents Part
        /// </summary>
        public string Part { get; set; }

        /// <summary>
        /// Represents QuantityBreakPriceApplyType
        /// </summary>
        public QuantityBreakPriceApplyType QuantityBreakPriceApplyType { get; set; }

        /// <summary>
        /// Represents StartDate
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Represents Supplier
        /// </summary>
        public string Supplier { get; set; }

        /// <summary>
        /// Represents SurchargeType
        /// </summary>
        public SurchargeType SurchargeType { get; set; }

        /// <summary>
        /// Represents VolumeSurcharge
        /// </summary>
        public decimal VolumeSurcharge { get; set; }

        /// <summary>
        /// Represents VolumeUnitOfMeasure
        /// </summary>
        public string VolumeUnitOfMeasure { get; set; }

        /// <summary>
        /// Represents YearlyTotal
        /// </summary>
        public decimal YearlyTotal { get; set; }
    }
}
