/*
 * Defines a bulk gas installation and the tanks that belong to it. An installation holds its tanks
 * in BulkGasTanks, and each tank can point back through its nullable BulkGasInstallationId.
 * Nothing here keeps those two links in step. Neither class has a constructor, so BulkGasTanks and
 * Notes start as null.
 */
using IxreVio.MobileCore.Models.Enums;
using System;
using System.Collections.Generic;

namespace IxreVio.MobileCore.Models.Order
{
    public class BulkGasTank
    {
        #region Public Properties

        public bool BeingRented { get; set; }
        public Guid? BulkGasInstallationId { get; set; }
        public Guid BulkGasTankId { get; set; }
        /// <summary>
        /// This is a whole number whose unit comes from CapacityUnitOfMeasure, so the two must be
        /// set together.
        /// </summary>
        public int Capacity { get; set; }
        public BulkGasTankCapacityUnitOfMeasure CapacityUnitOfMeasure { get; set; }
        public BulkGasTankClassification Classification { get; set; }
        public bool IsCustomerOwned { get; set; }
        public DateTime? LastFillDate { get; set; }
        public short? LevelValueWhenFull { get; set; }
        public DateTime? ManufactureDate { get; set; }

        public string Manufacturer { get; set; }

        public bool ReadingsArePercentageFull { get; set; }

        public DateTime? RetestDate { get; set; }

        #endregion Public Properties
    }

    /// <summary>
    /// This object stores the header level data for a bulk gas installation.
    /// </summary>
    public class BulkGasInstallation
    {
        #region Public Properties

        public Guid BulkGasCustomerId { get; set; }
        public Guid BulkGasInstallationId { get; set; }
        public List<BulkGasTank> BulkGasTanks { get; set; }
        public BulkGasType BulkGasType { get; set; }
        public string CustomerCode { get; set; }
        public Guid CustomerId { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Nullable, so a missing forecast stays null instead of reading as zero gallons.
        /// </summary>
        public decimal? ForecastedGallonsToFill { get; set; }
        public Guid ItemIdentity { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public Note[] Notes { get; set; }

        #endregion Public Properties
    }
}
