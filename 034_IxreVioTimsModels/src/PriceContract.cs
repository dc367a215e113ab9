using System;
using System.Collections.Generic;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Customer level contracts
    /// </summary>
    public class PriceContract : IContract
    {
        /// <summary>
        /// Represents BillingMethod
        /// </summary>
        public decimal BillingMethod { get; set; }

        /// <summary>
        /// Represents CalculatedPrice
        /// </summary>
        public CalculatedPrice CalculatedPrice { get; set; }

        /// <summary>
        /// Represents ClosedCycle
        /// </summary>
        public decimal ClosedCycle { get; set; }

        /// <summary>
        /// Represents ContractPrice
        /// </summary>
        public decimal? ContractPrice { get; set; }

        /// <summary>
        /// Represents ContractType
        /// </summary>
        public ContractType ContractType { get; set; }

        /// <summary>
        /// Represents Cost
        /// </summary>
        public decimal Cost { get; set; }

        /// <summary>
        /// Represents DecimalsInQuantity
        /// </summary>
        public decimal DecimalsInQuantity { get; set; }

        /// <summary>
        /// Represents Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Represents Discount
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// Represents ExemptCode
        /// </summary>
        public decimal? ExemptCode { get; set; }

        /// <summary>
        /// Represents ExpirationDate
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Represents FirmExpirationDate
        /// </summary>
        public DateTime? FirmExpirationDate { get; set; }

        /// <summary>
        /// Represents FirmPricing
        /// </summary>
        public bool FirmPricing { get; set; }

        /// <summary>
        /// Represents GrossMarginPercent
        /// </summary>
        public decimal GrossMarginPercent { get; set; }

        /// <summary>
        /// Represents IsMultiYearContract
        /// </summary>
        public bool IsMultiYearContract { get; set; }

        /// <summary>
        /// Represents LastChangeDate
        /// </summary>
        public DateTime? LastChangeDate { get; set; }

        /// <summary>
        /// Represents LastSaleDate
        /// </summary>
        public DateTime? LastSaleDate { get; set; }

        /// <summary>
        /// Represents ListPrice
        /// </summary>
        public decimal? ListPrice { get; set; }

        /// <summary>
        /// Represents Location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Represents MaxRentalAmount
        /// </summary>
        public decimal MaxRentalAmount { get; set; }

        /// <summary>
        /// Represents MinDaysBetweenContractUpdate
        /// </summary>
        public decimal MinDaysBetweenContractUpdate { get; set; }

        /// <summary>
        /// Represents MinimumMonthlyQuantity
        /// </summary>
        public decimal MinimumMonthlyQuantity { get; set; }

        /// <summary>
        /// Represents MinimumRentalAmount
        /// </summary>
        public decimal MinimumRentalAmount { get; set; }

        /// <summary>
        /// Represents MonthlyBilling
        /// </summary>
        public bool MonthlyBilling { get; set; }

        /// <summary>
        /// Represents OriginalGrossMargin
        /// </summary>
        public decimal OriginalGrossMargin { get; set; }

        /// <summary>
        /// Represents OriginationDate
        /// </summary>
        public DateTime? OriginationDate { get; set; }

        /// <summary>
        /// Represents Part
        /// </summary>
        public string Part { get; set; }

        /// <summary>
        /// Represents PreviousGrossMargin
        /// </summary>
        public decimal PreviousGrossMargin { get; set; }

        /// <summary>
        /// Represents PriceContractId
        /// </summary>
        public Guid PriceContractId { get; set; }

        /// <summary>
        /// Represents PriceFactor
        /// </summary>
        public decimal PriceFactor { get; set; }

        /// <summary>
        /// Represents PriceForPriceLevel
        /// </summary>
        public Dictionary<decimal, decimal> PriceForPriceLevel { get; set; }

        /// <summary>
        /// Represents PriceForPriceLevel1
        /// </summary>
        public decimal PriceForPriceLevel1 { get; set; }

        /// <summary>
        /// Represents PriceForPriceLevel10
        /// </summary>
        public decimal PriceForPriceLevel10 { get; set; }

        /// <summary>
        /// Represents PriceForPriceLevel2
        /// </summary>
        public decimal PriceForPriceLevel2 { get; set; }

        /// <summary>
        /// Represents PriceForPriceLevel3
        /// </summary>
        public decimal PriceForPriceLevel3 { get; set; }

        /// <summary>
        /// Represents PriceForPriceLevel4
        /// </summary>
        public decimal PriceForPriceLevel4 { get; set; }

        /// <summary>
        /// Represents PriceForPriceLevel5
        /// </summary>
        public decimal PriceForPriceLevel5 { get; set; }

        /// <summary>
        /// Represents PriceForPriceLevel6
        /// </summary>
        public decimal PriceForPriceLevel6 { get; set; }

        /// <summary>
        /// Represents PriceForPriceLevel7
        /// </summary>
        public decimal PriceForPriceLevel7 { get; set; }

        /// <summary>
        /// Represents PriceForPriceLevel8
        /// </summary>
        public decimal PriceForPriceLevel8 { get; set; }

        /// <summary>
        /// Represents PriceForPriceLevel9
        /// </summary>
        public decimal PriceForPriceLevel9 { get; set; }

        /// <summary>
        /// Represents PriceIncreasePercentageCap
        /// </summary>
        public decimal PriceIncreasePercentageCap { get; set; }

        /// <summary>
        /// Represents PriceLevel
        /// </summary>
        public decimal PriceLevel { get; set; }

        /// <summary>
        /// Represents QuantityBreak1
        /// </summary>
        public decimal QuantityBreak1 { get; set; }

        /// <summary>
        /// Represents QuantityBreak2
        /// </summary>
        public decimal QuantityBreak2 { get; set; }

        /// <summary>
        /// Represents QuantityBreak3
        /// </summary>
        public decimal QuantityBreak3 { get; set; }

        /// <summary>
        /// Represents QuantityBreak4
        /// </summary>
        public decimal QuantityBreak4 { get; set; }

        /// <summary>
        /// Represents QuantityBreak5
        /// </summary>
        public decimal QuantityBreak5 { get; set; }

        /// <summary>
        /// Represents QuantityBreak6
        /// </summary>
        public decimal QuantityBreak6 { get; set; }

        /// <summary>
        /// Represents QuantityBreak7
        /// </summary>
        public decimal QuantityBreak7 { get; set; }

        /// <summary>
        /// Represents QuantityBreak8
        /// </summary>
        public decimal QuantityBreak8 { get; set; }

        /// <summary>
        /// Represents QuantityBreak9
        /// </summary>
        public decimal QuantityBreak9 { get; set; }

        /// <summary>
        /// Represents RowVersion
        /// </summary>
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Represents StartDate
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Represents Supplier
        /// </summary>
        public string Supplier { get; set; }

        /// <summary>
        /// Represents TaxableRegionType
        /// </summary>
        public decimal? TaxableRegionType { get; set; }

        /// <summary>
        /// Represents UseTaxOverrides
        /// </summary>
        public bool UseTaxOverrides { get; set; }

        /// <summary>
        /// Represents YearlyVolumeFlag
        /// </summary>
        public bool YearlyVolumeFlag { get; set; }
    }
}
