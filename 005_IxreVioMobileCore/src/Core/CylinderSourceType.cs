using JetBrains.Annotations;
using IxreVio.MobileCore.Models.Attributes;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.Core
{
    /// <summary>
    /// The numeric values are positional, so inserting or reordering members shifts every later
    /// value. DataServicesConvert is fixed at 99.
    /// </summary>
    public enum CylinderSourceType
    {
        /// <summary>
        /// An invalid value used to designate when no type has been set yet.
        /// </summary>
        [Description("None")]
        None,

        /// <summary>
        /// Cylinder Maintenance Program
        /// </summary>
        [Description("Cylinders")]
        CylinderMaintenanceProgram,

        /// <summary>
        /// RF hand-held unit
        /// </summary>
        [Description("RF Cylinders")]
        RfHandHeldUnit,

        /// <summary>
        /// The mobile unit
        /// </summary>
        [Description("CUMobile")]
        MobileUnit,

        /// <summary>
        /// Posting Order Thru Order Entry
        /// </summary>
        [Description("Post Orders")]
        PostingThroughOrderEntry,

        /// <summary>
        /// Posting through order entry with Ship/Return prompt off hosted
        /// </summary>
        [Description("Order Entry Ship or Return")]
        OrderEntryShipOrReturn,

        /// <summary>
        /// Cylinder Exception Handler
        /// </summary>
        [Description("Cylinder Exception Handler")]
        CylinderExceptionHandler,

        /// <summary>
        /// Cylmas Cyopen Synchronizer
        /// </summary>
        [Description("Cylinder Synchronizer")]
        CylmasCyopenSynchronizer,

        /// <summary>
        /// Change inventory item during Post
        /// </summary>
        [Description("Change Inventory Item (Post)")]

        ChangeInventoryItemProgram,

        /// <summary>
        /// ACM Support Interface
        /// </summary>
        [Description("ACM Support Interface")]

        AcmSupportInterfaceProgram,

        /// <summary>
        /// Change Customer on Order
        /// </summary>
        [Description("Change Customer on Order")]

        ChangeCustomerOnOrderProgram,

        /// <summary>
        /// Process CST transactions program for CST Tag Operations automation
        /// </summary>
        [Description("CST Transaction Upload")]
        ProcessCstTransactionsProgram,

        /// <summary>
        /// CUAudit CylAttachTags Program
        /// </summary>
        [Description("Audit Cylinders Attach Tags")]
        MobileAuditAttachTags,

        /// <summary>
        /// Cylinder Count
        /// </summary>
        [Description("Cylinder Count")]
        CylinderCount,

        /// <summary>
        /// Cylinder Workflow Setup
        /// </summary>
        [Description("Cylinder Workflow Setup")]
        CylinderWorkflowSetup,

        /// <summary>
        /// The Description text is the display name, which the enum member names do not always
        /// match.
        /// </summary>
        [Description("TIMS Plant - Attach Tags")]
        TimsPlantAttachTags,

        /// <summary>
        /// TIMS Plant Change or Verify Cylinder
        /// </summary>
        [Description("TIMS Plant - Verify/Change")]
        TimsPlantVerifyChange,

        /// <summary>
        /// TIMS Plant Fill screen
        /// </summary>
        [Description("TIMS Plant - Fill Cylinders")]

        TimsPlantFillCylinder,

        /// <summary>
        /// TIMS Plant Creation of Transfers screen
        /// </summary>
        [Description("TIMS Plant - Transfer Cylinders")]

        TimsPlantTransferCylinders,

        /// <summary>
        /// TIMS Plant Creation of Transitions screen
        /// </summary>
        [Description("TIMS Plant - Transition Cylinders")]
        TimsPlantTransitionCylinders,

        /// <summary>
        /// TIMS Plant Creation of Requalifications screen
        /// </summary>
        [Description("TIMS Plant - Requalify Cylinders")]

        TimsPlantRequalifyCylinders,

        /// <summary>
        /// TIMS-Plant Ship to Vendor screen
        /// </summary>
        [Description("TIMS Plant - Ship to Vendor")]
        TimsPlantShipToVendor,

        /// <summary>
        /// TIMS-Plant Receive from Vendor screen
        /// </summary>
        [Description("TIMS Plant - Receive from Vendor")]
        TimsPlantReceiveFromVendor,

        /// <summary>
        /// The TIMS Assistant
        /// </summary>
        [Description("TIMS Assistant")]
        TimsAssistant,

        /// <summary>
        /// The TIMS Delivery
        /// </summary>
        [Description("TIMS Delivery")]
        TimsDelivery,

        /// <summary>
        /// Cylinder Import
        /// </summary>
        [Description("Cylinder Import")]
        CylinderImport,

        /// <summary>
        /// The data services/convert app
        /// </summary>
        [Description("Data Services/Convert")]
        DataServicesConvert = 99,
    }
}
