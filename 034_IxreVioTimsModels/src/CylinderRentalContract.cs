using System;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Cylidner rental contacts at customer level
    /// </summary>
    public class CylinderRentalContract : IContract
    {
        /// <summary>
        /// Flag to add a prior cylinder rental 
        /// </summary>
        public bool AddCylinderRentDay { get; set; }

        /// <summary>
        /// Contract cost
        /// </summary>
        public decimal? ContractCost { get; set; }

        /// <summary>
        /// Contract price
        /// </summary>
        public decimal ContractPrice { get; set; }

        /// <summary>
        /// Customer taxable regions
        /// </summary>
        public int CustomerTaxableRegions { get; set; }

        /// <summary>
        /// Customer tax code
        /// </summary>
        public string CustomerTaxCode { get; set; }

        /// <summary>
        /// Customer tax code description
        /// </summary>
        public string CustomerTaxCodeDescription { get; set; }

        /// <summary>
        /// Cylinder rental group
        /// </summary>
        public string CylinderRentalGroup { get; set; }

        /// <summary>
        /// Cylinder rental group description
        /// </summary>
        public string CylinderRentalGroupDescription { get; set; }

        /// <summary>
        /// Contract expiration date
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Facility fee
        /// </summary>
        public decimal FacilityFee { get; set; }

        /// <summary>
        /// Number of free days
        /// </summary>
        public decimal FreeDays { get; set; }

        /// <summary>
        /// Last change date of contract
        /// </summary>
        public DateTime? LastChangeDate { get; set; }

        /// <summary>
        /// Last sales date
        /// </summary>
        public DateTime? LastSaleDate { get; set; }

        /// <summary>
        /// Indicates whether or not the PO number should be printed
        /// </summary>
        public string PrintPoByRentalGroup { get; set; }

        /// <summary>
        /// Rental calculation method
        /// </summary>
        public RentalCalculationMethod RentalCalculationMethod { get; set; }

        /// <summary>
        /// Replacement rental group identifier
        /// </summary>
        public Guid? ReplacementRentalGroupId { get; set; }

        /// <summary>
        /// Contract start date
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Tax flag
        /// </summary>
        public decimal? TaxFlag { get; set; }

        /// <summary>
        /// Flag to use rental group tax flag
        /// </summary>
        public bool UseRentalGroupTaxFlag { get; set; }
    }
}
