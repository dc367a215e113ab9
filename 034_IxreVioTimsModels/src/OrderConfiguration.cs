/*
 * Carries order settings: override permissions, cost display switches, quote and order history
 * options, credit card and cylinder purge choices, and the lists of ship vias, printers, pickup
 * reasons and auto-select overrides. Unlike ApplicationConfiguration and CylinderConfiguration, it
 * does not derive from ConfigurationBase, so it has no retrieval status of its own;
 * StaticConfiguration.Order exposes a shared instance. All members are plain auto-properties with
 * no validation.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Attributes;
using IxreVio.MobileCore.Models.Enums;
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.PickingTicket;

namespace IxreVio.Tims.Models
{
    public class OrderConfiguration
    {
        [DescriptionAttribute("[OECOST identifier]")]
        public bool AllowCostOverride { get; set; }

        [DescriptionAttribute("[PHN_CHANGE_DEL_CHARGE identifier]")]
        public bool AllowDeliveryChargeOverride { get; set; }

        [DescriptionAttribute("[OE 210 option]")]
        public AllowOrdersForSuspendedCustomersType AllowOrdersForSuspendedCustomers { get; set; }

        [DescriptionAttribute("[OE_DSC_PRICE identifier]")]
        public bool AllowPriceOverrides { get; set; }

        /// <summary>
        /// The four lists in this class are null until assigned, not empty.
        /// </summary>
        public List<AutoSelectOverride> AutoSelectOverrides { get; set; }

        [DescriptionAttribute("[OE_QTY_OVERRIDE identifier]")]
        public bool CanOverrideQuantity { get; set; }

        [DescriptionAttribute("[OE_SELECT identifier]")]
        public bool CanSelect { get; set; }

        /// <summary>
        /// Cost visibility is spread over CanViewCost, DoDisplayCost, DoDisplayCostUsingCostView,
        /// DoUseOeCostView and DoShowCostInInquiry. This class does not combine them, so each
        /// reader decides which flags apply.
        /// </summary>
        public bool CanViewCost { get; set; }

        [DescriptionAttribute("[OE_XFER_PRICE_COST identifier]")]
        public bool ChangePriceOnTransferOrders { get; set; }

        /// <summary>
        /// Selects a credit card system by enum; merchant accounts and URLs live in Merchant and
        /// CreditCardMerchantUrl, which this class does not reference.
        /// </summary>
        [DescriptionAttribute("[ZZ 389 option]")]
        public CreditCardSystemType CreditCardSystem { get; set; }

        [DescriptionAttribute("[AR 45 option]")]
        public CylinderPurgeMethod CylinderPurgeMethod { get; set; }

        [DescriptionAttribute("[OE config]")]
        public OrderConfigurationDefaultTicket DefaultPickingTicket { get; set; }

        /// <summary>
        /// A plain int day count; zero or negative values are accepted as given.
        /// </summary>
        [DescriptionAttribute("[OE 215 option]")]
        public int DefaultQuoteExpirationDays { get; set; }

        [DescriptionAttribute("[OE 107 option]")]
        public bool DoCheckItemOnCylinderReturn { get; set; }

        [DescriptionAttribute("[OE config]")]
        public bool DoDefaultSelectFlagInChangeMode { get; set; }

        [DescriptionAttribute("[OE config]")]
        public bool DoDefaultSelectFlagInFrontMode { get; set; }

        [DescriptionAttribute("[OE 4 option]")]
        public bool DoDisplayCost { get; set; }

        [DescriptionAttribute("[OE 290 option]")]
        public bool DoDisplayCostUsingCostView { get; set; }

        [DescriptionAttribute("[OE 31 option]")]
        public bool DoDisplayCustomerOwnedCylinder { get; set; }

        [DescriptionAttribute("[OE 209 option]")]
        public bool DoExtendPriceOnQuotePickingTickets { get; set; }

        [DescriptionAttribute("[OE 223 option]")]
        public bool DoNotCollectLotsOnCylinderReturns { get; set; }

        [DescriptionAttribute("[OE 108 option]")]
        public bool DoPrintZeroForShipsAndReturns { get; set; }

        [DescriptionAttribute("[INQUIRY_SHOW_COST identifier]")]
        public bool DoShowCostInInquiry { get; set; }

        [DescriptionAttribute("[OE 41 option]")]
        public bool DoTrackSerialNumbers { get; set; }

        /// <summary>
        /// Holds raw file text as one string; nothing here parses or checks it.
        /// </summary>
        public string DotTrailFileContents { get; set; }

        [DescriptionAttribute("[ZZ 112 option]")]
        public bool DoUseAddedCost { get; set; }

        [DescriptionAttribute("[OE 154 option]")]
        public bool DoUseCustomerBranchAsLocation { get; set; }

        [DescriptionAttribute("[OE_COST_VIEW identifier]")]
        public bool DoUseOeCostView { get; set; }

        [DescriptionAttribute("[SB 1 option]")]
        public int FormsAddressKey { get; set; }

        [DescriptionAttribute("[OE 92 option]")]
        public bool IsCashThroughOrderEntryActivated { get; set; }

        [DescriptionAttribute("[OE 214 option]")]
        public bool IsEnhancedQuoteSystemActivated { get; set; }

        [DescriptionAttribute("[PO 39 option]")]
        public bool IsExpandedLotTrackingEnabled { get; set; }

        [DescriptionAttribute("[OE 316 option]")]
        public bool IsOrderConfirmationForQuotesActivated { get; set; }

        [DescriptionAttribute("[OE 109 option]")]
        public bool IsOrderHistoryEnabled { get; set; }

        [DescriptionAttribute("[ZZ 351 option]")]
        public bool IsPurchaseOrderTrackingActivated { get; set; }

        /// <summary>
        /// Shares the OE 214 label with IsEnhancedQuoteSystemActivated, but the two are separate
        /// flags set independently.
        /// </summary>
        [DescriptionAttribute("[OE 214 and MO 3 options]")]
        public bool IsQuoteSystemActivated { get; set; }

        /// <summary>
        /// Has no description label and is separate from
        /// CylinderConfiguration.DoEnableItemOverrideReturns; changing one does not change the
        /// other.
        /// </summary>
        public bool MobileEnableItemOverrideReturns { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so an instance where it was never set holds DateTime.MinValue
        /// rather than null.
        /// </summary>
        [DescriptionAttribute("[OE 237 option]")]
        public DateTime OrderHistoryStartDate { get; set; }

        public List<PickupReason> PickupReasons { get; set; }

        public List<Printer> Printers { get; set; }

        [DescriptionAttribute("[OE config]")]
        public bool QuoteUpFront { get; set; }

        public List<ShipVia> ShipVias { get; set; }

        [DescriptionAttribute("[OE 61 option]")]
        public TransferPurchaseOrderCreationTime TransferPurchaseOrderCreationTime { get; set; }

        [DescriptionAttribute("[PO 40 option]")]
        public bool UseMfgLotNumberTracking { get; set; }
    }
}
