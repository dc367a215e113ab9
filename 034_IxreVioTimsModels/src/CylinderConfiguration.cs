/*
 * Carries cylinder tracking settings: required-field flags, per-mode retest-date validation
 * switches, retain-on-attach flags, tracking hardware strings, the workflow list and the default
 * workflow states for the receive, requalify, fill, ship and truck modes. It derives from
 * ConfigurationBase, so it also carries retrieval status, and StaticConfiguration.Cylinder exposes
 * a shared instance. Every member is an auto-property with no validation, so reference members
 * such as the arrays and default states are null until assigned, and nothing checks that a default
 * state appears in CylinderWorkflowStates.
 */
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Attributes;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class CylinderConfiguration : ConfigurationBase
    {
        [DescriptionAttribute("[ACM_RF_TRANSITION_CYLINDERS identifier]")]
        public bool AllowAcmRfTransitionCylinders { get; set; }

        /// <summary>
        /// Tracking hardware is kept as three separate strings: for customer-owned cylinders here,
        /// in general in TrackingHardware and for vendors in VendorTrackingHardware.
        /// </summary>
        [DescriptionAttribute("[CYL_CONFIG - SYS_trakTypeC]")]
        public string CustomerOwnedTrackingHardware { get; set; }

        /// <summary>
        /// The default ship via appears three ways: a ShipVia object here, a decimal in
        /// DefaultCylinderShipVia and a nullable Guid in DefaultCylinderShipViaId. No code here
        /// keeps them consistent, so changing one leaves the others as they were.
        /// </summary>
        public ShipVia CylinderConfigurationDefaultShipVia { get; set; }

        /// <summary>
        /// Workflows and their states are separate arrays; a CylinderWorkflow refers to states
        /// through its Transitions dictionary, not by index into CylinderWorkflowStates.
        /// </summary>
        [DescriptionAttribute("[Cylinder Workflows]")]
        public CylinderWorkflow[] CylinderWorkflows { get; set; }

        [DescriptionAttribute("[Cylinder Workflow States]")]
        public CylinderWorkflowState[] CylinderWorkflowStates { get; set; }

        public decimal DefaultCylinderShipVia { get; set; }

        public System.Guid? DefaultCylinderShipViaId { get; set; }

        /// <summary>
        /// The six default states below are set independently of CylinderWorkflowStates; a default
        /// may be null while the array is filled.
        /// </summary>
        [DescriptionAttribute("[CYL_CONFIG - DEF_RFrecv]")]
        public CylinderWorkflowState DefaultRecieveFromVendorState { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DEF_RFrequal]")]
        public CylinderWorkflowState DefaultRequalifyState { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DEF_RFfill]")]
        public CylinderWorkflowState DefaultRfFillState { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DEF_RFship]")]
        public CylinderWorkflowState DefaultShipToVendorState { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DEF_trkFrozen]")]
        public CylinderWorkflowState DefaultTruckFrozenState { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DEF_trkFull]")]
        public CylinderWorkflowState DefaultTruckFullState { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - MobileEnableItemOverrideReturns]")]
        public bool DoEnableItemOverrideReturns { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - SYS_doublEntry]")]
        public bool DoEnterSerialNumberTwice { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - SYS_varVolume]")]
        public bool DoEnterVolumeForVariableVolumeGases { get; set; }

        /// <summary>
        /// Carries the same bracketed label as DoRespectVolumeInQuantity, yet the two are separate
        /// properties and setting one does not change the other.
        /// </summary>
        [DescriptionAttribute("[CYL_CONFIG - DoRespectVolumeInQuantity]")]
        public bool DoEnterVolumeForVolumeInQtyGases { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - SYS_tagMatches]")]
        public bool DoesTagMatchesSerialNumber { get; set; }

        /// <summary>
        /// The four DoRequire flags are independent booleans that default to false, so an unset
        /// instance requires none of DOT number, lot, manufacturer date or retest date.
        /// </summary>
        [DescriptionAttribute("[CYL_CONFIG - REQFLD_DOTnum]")]
        public bool DoRequireDotNumber { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - REQFLD_LotFill]")]
        public bool DoRequireLotNumber { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - REQFLD_manfDt]")]
        public bool DoRequireManufacturerDate { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - REQFLD_retest]")]
        public bool DoRequireRetestDate { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - MOB_tagIDret]")]
        public bool DoRequireTagForReturns { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - MOB_tagIDshp]")]
        public bool DoRequireTagForShips { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DoRespectVolumeInQuantity]")]
        public bool DoRespectVolumeInQuantity { get; set; }

        /// <summary>
        /// The DoRetainRf flags are likewise independent and default to false when unset.
        /// </summary>
        [DescriptionAttribute("[CYL_CONFIG - DoRetainRfAttachDotNumber]")]
        public bool DoRetainRfAttachDotNumber { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DoRetainRfAttachLotNumber]")]
        public bool DoRetainRfAttachLotNumber { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DoRetainRfAttachMfgDate]")]
        public bool DoRetainRfAttachMfgDate { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DoRetainRfAttachRetestDate]")]
        public bool DoRetainRfAttachRetestDate { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DoRetainRfAttachSteelMarkings]")]
        public bool DoRetainRfAttachSteelMarkings { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DoRetainRfExchangeOwnership]")]
        public bool DoRetainRfExchangeOwnership { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DoRetainRFFillLotNumber]")]
        public bool DoRetainRfFillLotNumbers { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - SYS_ownershipOnly]")]
        public bool DoShipCustomerOwnedToCustomerOnly { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DoSkipRfAttachMfgCodeField]")]
        public bool DoSkipRfAttachMfgCodeField { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DoUpdateInventoryFromRFRecv]")]
        public bool DoUpdateInventoryFromRFRecv { get; set; }

        /// <summary>
        /// Retest validation is switched per mode, with one flag each for customer stop, truck
        /// unload, receive, fill and ship, and there is no master switch.
        /// </summary>
        [DescriptionAttribute("[CYL_CONFIG - RETEST_Mobile]")]
        public bool DoValidateRetestDatesInMobileCustomerStop { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - RETEST_MobUnload]")]
        public bool DoValidateRetestDatesInMobileTruckUnload { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - RETEST_RFrecv]")]
        public bool DoValidateRetestDatesInReceiveFromVendor { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - RETEST_RFfill]")]
        public bool DoValidateRetestDatesInRfFill { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - RETEST_RFship]")]
        public bool DoValidateRetestDatesInShipToVendor { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - MOB_warnDriver]")]
        public bool DoWarnIncorrectStatus { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - SYS_writeFills]")]
        public bool DoWriteFillActivity { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - DefaultItemInReceiveFromVendor]")]
        public bool IsItemRequiredInFromVendorMode { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - IsManufacturerCodeRequired]")]
        public bool IsManufacturerCodeRequired { get; set; }

        /// <summary>
        /// Stored as a decimal although its label lists only 0 and 1; any other value is kept as
        /// given, since nothing here rounds or rejects it.
        /// </summary>
        [DescriptionAttribute("[CYL_CONFIG -SYS_retestDay (0 = FirstDayOfMonth, 1 = LastDayOfMonth)]")]
        public decimal RetestDay { get; set; }

        /// <summary>
        /// Labelled with an OE option rather than a CYL_CONFIG key, unlike most members here.
        /// </summary>
        [DescriptionAttribute("[OE 23 option]")]
        public TagFormat TagFormatType { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - SYS_trakType]")]
        public string TrackingHardware { get; set; }

        [DescriptionAttribute("[CYL_CONFIG - SYS_trakTypeV]")]
        public string VendorTrackingHardware { get; set; }
    }
}
