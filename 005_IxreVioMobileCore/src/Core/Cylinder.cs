/*
 * Describes a cylinder record as a flat set of public properties exchanged through
 * Newtonsoft.Json. CylinderHistory reuses the same shape for past states. Nearly all members are
 * plain auto-properties. The behavior lives in the derived AgingTimeSpan and in the paired
 * IsRedTagged and ReturnFull setters, which keep a cylinder from being red-tagged while ReturnFull
 * is anything other than No. Because each setter can clear the other, whichever is assigned last
 * decides the final state, whether in code or in the order the properties appear in incoming JSON.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using System.Collections.Generic;

namespace IxreVio.MobileCore.Core
{
    public class Cylinder
    { 
        /// <summary>
        /// Aging TimeSpan
        /// </summary>
        public TimeSpan? AgingTimeSpan
        {
            get
            {
                // Counts whole days from the last transaction to today. For a last transaction
                // yesterday at 18:00, it gives 1 day. It is null when there is no date, and it
                // is not serialized.
                return LastTransactionDate.HasValue ? DateTime.Today - LastTransactionDate.Value.Date : (TimeSpan?)null;
            }
        }

        public decimal AcquisitionReferenceNumber { get; set; }
        public string Barcode { get; set; }
        public string BarcodeEnumerationMethod { get; set; }
        /// <summary>
        /// Read and written through CylinderSourceTypeConverter rather than the default enum
        /// handling, as is CylinderSourceType below.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(CylinderSourceTypeConverter))]
        public CylinderSourceType ChangeSource { get; set; }
        public DateTime? ContestedDate { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerPurchaseOrderNumber { get; set; }
        public decimal? CylinderFillVolume { get; set; }
        /// <summary>
        /// Each entry is a full Cylinder subclass, so an entry can carry its own CylinderHistory
        /// list, and the nesting has no fixed depth.
        /// </summary>
        public List<CylinderHistory> CylinderHistory { get; set; }
        public Guid CylinderId { get; set; }
        public Guid CylinderIdGuid { get; set; }
        public int CylinderIdInt { get; set; }
        [Newtonsoft.Json.JsonConverter(typeof(CylinderSourceTypeConverter))]
        public CylinderSourceType CylinderSourceType { get; set; }
        public CylinderState CylinderState { get; set; }
        public CylinderStatusType CylinderStatus { get; set; }
        public decimal CylinderVolume { get; set; }
        public DateTime? DateSentToVendor { get; set; }
        public decimal DecimalsInQuantity { get; set; }
        public decimal DecimalsInVolume { get; set; }
        public string DeliveryLocation { get; set; }
        public decimal Department { get; set; }
        public string Description1 { get; set; }
        public string Description2 { get; set; }
        public bool DisableWorkflow { get; set; }
        public bool DoIncludeHistory { get; set; }
        public bool DoLockSingleCylinderResult { get; set; }
        public bool DoPrintShipsAndReturns { get; set; }
        public string DotNumber { get; set; }
        public decimal EmptyFullInuseIndicator { get; set; }
        public decimal ExceptionCode { get; set; }
        public decimal ExceptionHandlingChoice { get; set; }
        public decimal FillCylinderDefaultVolume { get; set; }
        public DateTime? FillDate { get; set; }
        public DateTime? GasLotExpirationDate { get; set; }
        public string GasLotNumber { get; set; }

        /// <summary>
        /// The backing field starts false, which agrees with mReturnFull starting at No.
        /// </summary>
        private bool mIsRedTagged;
        public bool IsRedTagged
        {
            get
            {
                return mIsRedTagged;
            }
            set
            {
                mIsRedTagged = value;
                // Red-tagging forces ReturnFull to No. That assignment cannot loop back, because
                // ReturnFull only touches IsRedTagged for values other than No.
                if (mIsRedTagged)
                {
                    ReturnFull = ReturnFullType.No;
                }
            }
        }

        public bool InLocalInventory { get; set; }
        public Guid? InventoryLocationId { get; set; }
        public bool IsContested { get; set; }
        public bool IsCylinderExchangeItem { get; set; }
        public bool IsExchange { get; set; }
        public bool IsLotTracked { get; set; }
        public bool IsPlus { get; set; }
        /// <summary>
        /// Starts at No, so a new instance already satisfies the red-tag pairing before any setter
        /// runs.
        /// </summary>
        private ReturnFullType mReturnFull = ReturnFullType.No;

        public bool IsShelfLifeRequired { get; set; }
        public bool IsStar { get; set; }
        public bool IsTagIdRequired { get; set; }
        public bool IsVariableVolumeGas { get; set; }
        public bool IsVolumeInQuantity { get; set; }
        public bool IsVolumeRequired { get; set; }
        public string ItemDescription { get; set; }
        public string LastFilledByVendorNumber { get; set; }
        public DateTime? LastModifiedDate { get; set; }
        public DateTime? LastReceivedFromVendorDate { get; set; }
        public DateTime? LastSentToVendorDate { get; set; }
        public DateTime? LastTransactionDate { get; set; }
        public decimal? Latitude { get; set; }
        public string Location { get; set; }
        public Guid LocationId { get; set; }
        public Guid? LockId { get; set; }
        public decimal? Longitude { get; set; }
        public DateTime? LotExpirationDate { get; set; }
        public string ManufacturerCode { get; set; }
        public string ManufacturerSerialNumber { get; set; }
        public Guid? MobileCylinderTransactionLogId { get; set; }
        public string ModifiedByUsername { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public decimal ModifiedTime { get; set; }
        public string NewTagId { get; set; }
        public decimal NumberOfCylinders { get; set; }
        public DateTime? OriginalManufactureDate { get; set; }
        public bool OverrideItem { get; set; }
        public string OwnerFirstName { get; set; }
        public string OwnerLastName { get; set; }
        public string OwnerMiddleName { get; set; }
        public CylinderOwnershipTypes OwnershipType { get; set; }
        public string OwningCustomerCode { get; set; }
        public string OwningVendorNumber { get; set; }
        public string Part { get; set; }
        public bool PerformAdjustment { get; set; }
        public decimal PickupCode { get; set; }
        /// <summary>
        /// When this is read through ModelMapper's deserializing settings, IntConverter fills it
        /// from a JSON float by truncation, so 3.8 becomes 3.
        /// </summary>
        public int Quantity { get; set; }
        public bool RequiresAcknowledgement { get; set; }
        public DateTime? RetestDate { get; set; }
        public ReturnFullType ReturnFull
        {
            get
            {
                return mReturnFull;
            }
            set
            {
                mReturnFull = value;
                // Any value other than No clears the red tag. Setting IsRedTagged to false never
                // writes ReturnFull back, so the chain stops here. Example: setting IsRedTagged to
                // true and then ReturnFull to a value other than No leaves the cylinder not
                // red-tagged.
                if (mReturnFull != ReturnFullType.No)
                {
                    IsRedTagged = false;
                }
            }
        }
        /// <summary>
        /// Newtonsoft writes this byte array as a base64 string and reads it back the same way.
        /// </summary>
        public byte[] RowVersion { get; set; }
        public decimal SequenceNumber { get; set; }
        public DateTime? ShelfLifeExpirationDate { get; set; }
        public ShipOrReturn ShipOrReturn { get; set; }
        public string ShippingFirstName { get; set; }
        public string ShippingLastName { get; set; }
        public string ShippingMiddleName { get; set; }
        public decimal SpecialFactor { get; set; }
        public string Supplier { get; set; }
        public TaggedType? TaggedType { get; set; }
        public decimal TruckNumber { get; set; }
        public string UnitOfMeasure { get; set; }
        public string UnitOfMeasure2 { get; set; }
        public decimal UnitOfMeasure2Count { get; set; }
        public string UnitOfMeasure3 { get; set; }
        public decimal UnitOfMeasure3Count { get; set; }
        public string UserInitials { get; set; }
        public Vendor Vendor { get; set; }
        public Guid? VendorId { get; set; }
        public string VendorNumber { get; set; }
        public string Workflow { get; set; }
        public CylinderWorkflowState WorkflowState { get; set; }
    }

	/// <summary>
	/// History entries inherit every Cylinder member, including the red-tag pairing and
	/// AgingTimeSpan, and add their own identifier.
	/// </summary>
	public class CylinderHistory : Cylinder
	{
		public Guid CylinderHistoryId { get; set; }
		/// <summary>
		/// Declares a second LastModifiedDate that hides the inherited one. Through a
		/// Cylinder-typed reference, reads and writes reach the base property; through
		/// CylinderHistory they reach this one. The two keep separate storage.
		/// </summary>
		public DateTime? LastModifiedDate { get; set; }
	}
}
