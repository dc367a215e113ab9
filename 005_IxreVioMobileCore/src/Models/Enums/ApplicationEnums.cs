/*
 * Enumerations shared across the mobile core: navigation targets, device and platform kinds,
 * order, payment, item and tracking categories, error codes, printing options and permission
 * kinds. Most members carry no explicit value, so they count up from 0 in declaration order and
 * the first member is the default of its type. Some types set numbers explicitly, skip numbers or
 * have no zero member. Many members carry a Description attribute whose text can differ from the
 * member name, and a few carry PickerIndex, Ted or Tia markers. Two types are [Flags] sets whose
 * members combine by bitwise OR.
 */
using System;
namespace IxreVio.MobileCore.Models.Enums
{
	/// <summary>
	/// Values are implicit, so None is 0 and the default, and each later member is one more than
	/// the one above. Inserting a member anywhere but the end renumbers every member after it, such
	/// as CreateCreditCardFromMyAccount, which is last.
	/// </summary>
	public enum DestinationMappings
	{
		None,
		AddComponentPage,
		AddDepotSitePage,
		AddRouteDelayPage,
		AccountsReceivablePage,
		AddProspectPage,
		AttachTagsDetailPage,
		AutoPayListPage,
		AutoSelectOverridesPage,
		BinLocationListPage,
		BranchesListPage,
		BreakPage,
		BulkGasInstallationsPage,
		ConfigurationPage,
		ContactDetailsPage,
		ContactEditPage,
		ContactsPage,
		ContractDetailsPage,
		ContractsListPage,
		CredentialsPage,
		CreditCardPage,
		CreditCardElementPsPage,
		CreditCardAuthorizationsPage,
		CreditCardVerifonePage,
		CustomerDetailPage,
		CustomerInventoryPage,
		CustomerListPage,
		Customers,
		CustomersPage,
		CylinderGroupPage,
		CylinderDetailPage,
		CylinderInquiryPage,
		CylinderListPage,
		CylinderStagingPage,
		CylinderSummaryPage,
		CylindersPage,
		DataSetsPage,
		DepotSitePage,
		DepotSiteSearchPage,
		DocumentInformationPage,
		DocumentsMasterPage,
		DriverAlertPage,
		DriversPage,
		DriverSignature,
		DriverSignaturePhone,
		EisListPage,
		EisPage,
		EisRevisionsPage,
		ElementPsCreditCardPhonePage,
		ExtendedInformationListPage,
		FillCylindersPage,
		FillCylindersScanTagIdPage,
		GeneralScanningPage,
		InsightsPage,
		InteractionHistoryPage,
		InteractionInquiryPage,
		InventoryDetailPage,
		InventoryListPage,
		InventoryLocationListPage,
		InventoryOverridePage,
		InventoryScanningPage,
		JsonLoggingPage,
		LocationListPage,
		LocationFavoritesListPage,
		LocationMapPage,
		LoginPage,
		LoggingPage,
		MasterDetailPage,
		MatchingInventoryListPage,
		MenuPage,
		MyContactsPage,
		MyTasksPage,
		NoteEntryPage,
		NotePage,
		NotesPage,
		NotesPageBranch,
		NoteTemplatePage,
		OpenOrderDetailsPage,
		OpenOrdersPage,
		OrderCommentEditPage,
		OrderCommentListPage,
		OrderCommentPage,
		OrderConfirmationPage,
		OrderHistoryDetailPage,
		OrderHistoryPage,
		OrderHistorySummaryPage,
		OrderLineItemSearchPage,
		OrderLinePage,
		OrderLineScanningPage,
		OrderLineSubItemAddPage,
		OrderCompletePage,
		OrderNotCompletedOrderPage,
		OrderPage,
		OrderScanningPage,
		OrderSearchPage,
		PatientInformationPage,
		PermissionsPage,
		PhysicalInventoryCountFileDetailPage,
		PhysicalInventoryEntryPage,
		PhysicalInventoryHardgoodDetailListPage,
		PhysicalInventoryInventorySearchListPage,
		PhysicalInventoryLocationListPage,
		PickupReasonListPage,
		Pin,
		PlantMasterDetailPage,
		PrinterListPage,
		ProspectDetailPage,
		ProspectsPage,
		PurchaseOrderListPage,
		QuickOrderScanPage,
		RawDataPage,
		RawDataEditPage,
		ReceiveFromVendorPage,
		ReceiveFromVendorScanTagIdPage,
		RecordCustomerInteractionPage,
		RegionsPage,
		RegistrationPage,
		ResequenceStopsPage,
		RouteActivitiesPage,
		RouteActivityResolutionPage,
		RouteInformationPage,
		SalespersonPage,
		SalespersonsListPage,
		ScannedDocumentPage,
		ScanningPage,
		ScanTagIdPageAttachTags,
		ScanTagIdPageVerifyChange,
		SelectItemPage,
		SelectTimsPartNumberPage,
		SettingsPage,
		ShipToVendorScanTagIdPage,
		ShipViaListPage,
		SignaturePage,
		SignaturePagePhone,
		StatesListPage,
		StopComplete,
		StopDetailsMasterDetailPage,
		StopDetailsScanningPage,
		StopListMasterDetailPage,
		StopSigningPage,
		StopTasksPage,
		SynchronizationHistoryPage,
		TabletConfigurationPage,
		TagScanningMasterPage,
		TaskEditPage,
		TaskInquiryPage,
		TaskPage,
		TaskTemplatePage,
		TaxCodesListPage,
		TerritoriesListPage,
		TransferLocationDetailPage,
		TransferTransitionRequalifyScanPage,
		TruckBaseStock,
		TruckDetailPage,
		TruckInventory,
		TruckInventoryItemPage,
		TruckLoadInventoryItemPage,
		TruckLoadInventorySearchPage,
		TruckLoadUnloadCredentialsPage,
		TruckListPage,
		TruckLoadPage,
		TruckLoadUnloadScanPage,
		TruckOrdersPage,
		TruckUnloadPage,
		TruckUnloadInventoryItemPage,
		VendorListPage,
		WorkFlowDefinitionStatesListPage,
		WorkflowStatesPage,
		CreateCreditCardFromMyAccount
	}
	/// <summary>
	/// Default is 0, so an orientation that was never set reads as Default rather than Portrait.
	/// </summary>
	public enum DeviceOrientationType
	{
		Default,
		Portrait,
		Landscape
	}
	/// <summary>
	/// Unknown is 0, so a platform value that was never assigned reads as Unknown.
	/// </summary>
	public enum DevicePlatform
	{
		Unknown,
		Android,
        iOS
	}
	public enum EisFieldType
	{
		Unknown,
		SingleLineText,
		MultiLineText,
		DisplayText,
		Date,
		Number,
		SingleSelectionBox,
		CheckBox,
		Percent,
		Currency,
		FileAttachment,
		Barcode
	}
	/// <summary>
	/// Unknown is 0 and so is the value of an unset error code.
	/// </summary>
	public enum ErrorCode
	{
		Unknown,
		NoConnectivity,
		OtherConnectivityIssue,
		LoginFailure,
		AuthorizationFailure,
		AggregateException,
		RegistrationFailure,
		RegistrationFailureCausingWipe,
		ApiFailure,
		ApiValidationFailure
    }
	/// <summary>
	/// Values run from 0 to 6 in declaration order. Description supplies spaced text, such as "In
	/// Process" for InProcess.
	/// </summary>
	public enum HandheldOrderStatus
	{
		[Attributes.Description("Pending")]
		Pending,
		[Attributes.Description("In Process")]
		InProcess,
		[Attributes.Description("Routed")]
		Routed,
		[Attributes.Description("In Transit")]
		InTransit,
		[Attributes.Description("Delivered")]
		Delivered,
		[Attributes.Description("Completed")]
		Completed,
		[Attributes.Description("Cancelled")]
		Cancelled
	}
	/// <summary>
	/// Numbers are explicit and not contiguous: 8, 9, 11 and 13 to 98 are unused. No member is 0,
	/// so default(ItemType), or a cast of 0, gives a value with no name and no Description.
	/// </summary>
	public enum ItemType
	{
		[Attributes.Description("Gas")]
		Gas = 1,
		[Attributes.Description("Hardgood")]
		Hardgood = 2,
		[Attributes.Description("Lease")]
		Lease = 3,
		[Attributes.Description("Rental")]
		Rental = 4,
		[Attributes.Description("Deposit")]
		Deposit = 5,
		[Attributes.Description("Fee")]
		Fee = 6,
		[Attributes.Description("Assembly")]
		Assembly = 7,
		[Attributes.Description("Bulk Propane")]
		BulkPropane = 10,
		[Attributes.Description("Drug")]
		Drug = 12,
		[Attributes.Description("Undefined")]
		Undefined = 99,
		[Attributes.Description("Consignment")]
		Consignment = 100,
		[Attributes.Description("Empty Cylinder")]
		EmptyCylinder = 101,
		[Attributes.Description("Fuel")]
		FuelItem = 102,
		[Attributes.Description("Fuel Charge")]
		FuelChargeOut = 103,
		[Attributes.Description("Inventory Item")]
		InventoryItem = 104,
		[Attributes.Description("Non-Inventory")]
		NonInventory = 105
	}
	public enum LockActionType
	{
		Lock,
		Unlock
	}
	public enum LogLevel
	{
		Error,
		Debug
	}
	public enum LoginReasonType
	{
		/// <summary>
		/// Explicit values 0 to 2 keep each reason's number fixed even if the members are
		/// reordered.
		/// </summary>
		StandardWorkflow = 0,
		NotAuthorized = 1,
		NewDay = 2
	}
	/// <summary>
	/// NeverRequired is 0 and therefore the default; its Description reads "Never required".
	/// </summary>
	public enum MobileDeliverySignatureRequiredType
	{
		[Attributes.Description("Never required")]
		NeverRequired,
		[Attributes.Description("Always required")]
		AlwaysRequired,
		[Attributes.Description("Required by customer")]
		RequiredByCustomer
    }
	/// <summary>
	/// No member is 0, so an unassigned MerchantType matches neither Verifone (1) nor ElementPs
	/// (2).
	/// </summary>
	public enum MerchantType
	{
		Verifone = 1,
		ElementPs = 2
	}
	public enum MobileEndpointType
	{
		Default,
		V1OrdersOpen,
		V1OrdersHistory,
		V1OrdersHistoryItems,
		V1OrdersHistorySummary,
		V1OrdersHistorySummaryItems,
		V1AccountsReceivable,
		V1OrdersQuick
    }
    public enum MobileReceiptOrderInfoFormatType
    {
        DefaultMobileFormat,
        MatchOrderEntryPickingTicket
    }
	/// <summary>
	/// Numbering starts at 1, so the zero default names no receipt type.
	/// </summary>
	public enum MobileReceiptType
	{
		Industrial01 = 1,
		Medical01 = 2
	}
	public enum NavigationAction
	{
		Forward,
		ForwardAndMakeRoot,
		Back,
		DismissLockScreen,
		ForwardAndRemoveFromStack,
		ForwardToLogin
    }
	/// <summary>
	/// Existing through Modified take 0 to 3 implicitly. ExistingTagDoNotUpdate and Unreleased are
	/// pinned at 99 and 100, so a member added right after Modified takes 4 without colliding with
	/// them.
	/// </summary>
	public enum ObjectStateType
	{
		Existing,
		New,
		Deleted,
		Modified,
		ExistingTagDoNotUpdate = 99,
		Unreleased = 100
	}
	public enum OrderCommentState
	{
		Existing,
		New,
		Deleted
	}
    /// <summary>
    /// Unknown is -1, not 0, so default(OrderCommentType) is General. General, Ticket and Invoice
    /// carry both the Ted and Tia markers, Claim and ScheduledDelivery carry only Ted, Quote
    /// carries only Tia, and values 6 to 12 carry neither.
    /// </summary>
    public enum OrderCommentType
    {
        [Attributes.Description("")]
        Unknown = -1,
        [Attributes.Ted]
        [Attributes.Tia]
        [Attributes.Description("General")]
        General = 0,
        [Attributes.Ted]
        [Attributes.Tia]
        [Attributes.Description("Ticket")]
        Ticket = 1,
        [Attributes.Ted]
        [Attributes.Tia]
        [Attributes.Description("Invoice")]
        Invoice = 2,
        [Attributes.Ted]
        [Attributes.Description("Claim [M]")]
        Claim = 3,
        [Attributes.Tia]
        [Attributes.Description("Quote")]
        Quote = 4,
        [Attributes.Ted]
        [Attributes.Description("Claim [O]")]
        ScheduledDelivery = 5,
        [Attributes.Description("Credit Tracking")]
        CreditTracking = 6,
        [Attributes.Description("Lot L")]
        OrderLotL = 7,
        [Attributes.Description("Lot F")]
        OrderLotF = 8,
        [Attributes.Description("Cylinder Serial Number")]
        OrderCylinderSerialNumber = 9,
        [Attributes.Description("Cycle Time Tracking")]
        OrderCycleTimeTracking = 10,
        [Attributes.Description("Gas Mix")]
        GasMix = 11,
        [Attributes.Description("Hardgood Serial")]
        HardgoodSerial = 12
    }
	public enum OrderConfigurationDefaultTicket
	{
		[Attributes.Description("NotSetUp")]
		NotSetUp,
		[Attributes.Description("Ticket")]
		Ticket,
		[Attributes.Description("None")]
		None
	}
	public enum OrderDisplayNameType
	{
		CustomerShipTo,
		CustomerBillTo,
		OrderShippingName
    }
	public enum OrderNotCompletedType
	{
		Reschedule,
		Undeliver,
		DeadStop,
		NoStop
    }
	public enum OrderSelectionProcessingType
	{
		DoNotProcessSelection,
		AttemptSelection,
		DoNotSelect,
		GenerateOrderSelectionPreCheckMessage
    }
	public enum OrderType
	{
		Delivery,
		Future,
		Warehouse
    }
	public enum OxygenAdministrationMethodType
	{
		[Attributes.Description("Not specified")]
		None,
		[Attributes.Description("Nasal cannula")]
		NasalCannula,
		[Attributes.Description("Mask")]
		Mask,
		[Attributes.Description("Bleed into PAP device")]
		BleedIntoPositiveAirwayPressureDevice,
		[Attributes.Description("Cannula (day) PAP (nocturnal)")]
		CannulaPositiveAirwayPressure
	}
	public enum OxygenFrequencyType
	{
		[Attributes.Description("Not specified")]
		None,
		[Attributes.Description("Continuous")]
		Continuous,
		[Attributes.Description("With activity")]
		WithActivity,
		[Attributes.Description("Nocturnal")]
		Nocturnal,
		[Attributes.Description("Nocturnal plus activity")]
		NocturnalPlusActivity
	}
	/// <summary>
	/// For every member here, PickerIndex equals the numeric value, 0 to 3.
	/// </summary>
	public enum PaymentType
	{
		[Attributes.PickerIndex(0)][Attributes.Description("Charge")]
		Charge = 0,
		[Attributes.PickerIndex(1)][Attributes.Description("Credit Card")]
		CreditCard = 1,
		[Attributes.PickerIndex(2)][Attributes.Description("Cash")]
		Cash = 2,
		[Attributes.PickerIndex(3)][Attributes.Description("Check")]
		Check = 3
	}
	public enum Permissions
	{
		Unknown,
		Calendar,
		Camera,
		Contacts,
		Location,
		Microphone,
		Phone,
		Photos,
		Reminders,
		Sensors,
		Sms,
		Storage,
		Speech,
		LocationAlways,
		LocationWhenInUse,
		MediaLibrary
	}
	/// <summary>
	/// PickerIndex runs opposite to the numeric value. None is 2 but sits at picker position 0,
	/// Extended is 0 but sits at position 2, and only Unit matches at 1. Casting a picker position
	/// straight to this type would turn position 0 into Extended rather than None.
	/// </summary>
	public enum PickingTicketPriceType
	{
		[Attributes.PickerIndex(2)][Attributes.Description("Extend")]
		Extended = 0,
		[Attributes.PickerIndex(1)][Attributes.Description("Unit")]
		Unit = 1,
		[Attributes.PickerIndex(0)][Attributes.Description("None")]
		None = 2
	}
	/// <summary>
	/// NotNeeded is 0 and therefore the default requirement.
	/// </summary>
	public enum PickupReasonCodeRequirement
	{
		NotNeeded,
		Optional,
		Needed,
		CouldBeNeededOrOptional,
		Removed
	}
	public enum PickupReasonConfig
	{
		NotApplicable,
		Stop,
		Required,
		Optional,
		Warning
	}
	public enum PopupType
	{
		CylinderVolumeLotPopup,
		LotTrackingInfoPopup,
		ExchangeQtyPopup,
		CylinderVolume,
		QuantityPopup,
		ReceiptEmailsPopup,
		FaxNumbersPopup,
		ResetPassword,
		ReceiveFromVendor,
		ConfirmationEmailsPopup
	}
	public enum PurchaseOrderType
	{
		NotSet,
		Gas,
		Hardgood,
		Both
	}
	/// <summary>
	/// NonAdvancedBill starts at 1, and the next seven members count up to NewRental = 8. Values 9
	/// and 10 are skipped, ExchangeFrom is 11 and AgreementOnly follows as 12. No member is 0.
	/// </summary>
	public enum RentalStatusType
	{
		NonAdvancedBill = 1,
		AdvanceBill,
		Interim,
		Return,
		Transfer,
		Exchange,
		Sale,
		NewRental,
		ExchangeFrom = 11,
		AgreementOnly
	}
	public enum ResourceLockType
	{
		Truck,
		Order,
	}
    /// <summary>
    /// Bit flags: Ship (2) and Return (4) combine into ShipAndReturn (6), and Backorder is bit 8. A
    /// combination such as Ship | Backorder (10) has no name of its own. NotApplicable is 0, so
    /// HasFlag(NotApplicable) is true for every value, and only an equality test picks it out.
    /// </summary>
    [Flags]
	public enum ShipOrReturn
	{
		NotApplicable = 0, // 0000 0000
		Unknown = 1, // 0000 0001
		[Attributes.Description("Ordered")]
		Ship = 2, // 0000 0010
		[Attributes.Description("Returned")]
		Return = 4, // 0000 0100
		[Attributes.Description("Shipped")]
		Backorder = 8, // 0000 1000
		[Attributes.Description("Shipped and returned")]
		ShipAndReturn = Ship | Return
	}
	/// <summary>
	/// Descriptions give each format's digit width (6, 12 or 24) and whether the tag is left
	/// justified or zero filled. Values run from 0 to 5 in that paired order.
	/// </summary>
	public enum TagFormat
	{
		[Attributes.Description("6 Digits Left Justiifed")]
		SixDigitLeftJustified,
		[Attributes.Description("6 Digits Zero Filled")]
		SixDigitZeroFilled,
		[Attributes.Description("12 Digits Left Justified")]
		TwelveDigitLeftJustified,
		[Attributes.Description("12 Digits Zero Filled")]
		TwelveDigitZeroFilled,
		[Attributes.Description("24 Digits Left Justified")]
		TwentyFourDigitLeftJustified,
		[Attributes.Description("24 Digits Zero Filled")]
		TwentyFourDigitZeroFilled
	}
	public enum TaskStateTypes
	{
		Open,
		Complete,
		Dismissed
	}
	public enum TimerStatus
	{
		Stopped,
		Running,
		Stopping
	}
	/// <summary>
	/// Unknown is 0 and has no Description. The other two members carry their version number as
	/// Description text.
	/// </summary>
	public enum TimsMobileServiceVersion
	{
		Unknown,
		[Attributes.Description("1.0.0.0")]
		Version1_0_0_0,
		[Attributes.Description("2.0.0.0")]
		Version2_0_0_0
	}
	/// <summary>
	/// Description text is not unique. "Serial Number", "Lot Number" and "Rental Number" each label
	/// two members, and CylinderStandard and HardgoodStandard both have empty text, so the text
	/// alone cannot identify a member. None has no Description.
	/// </summary>
	public enum TrackingInfoType
	{
		None,
		[Attributes.Description("Serial Number")]
		HardgoodSerialNumber,
		[Attributes.Description("Lot Number")]
		HardgoodLotNumber,
		[Attributes.Description("Rental Number")]
		RentalAsset,
		[Attributes.Description("Rental Number")]
		RentalBulk,
		[Attributes.Description("Lot Number")]
		CylinderLot,
		[Attributes.Description("")]
		CylinderStandard,
		[Attributes.Description("Serial Number")]
		CylinderSerial,
		[Attributes.Description("")]
		HardgoodStandard
	}
    /// <summary>
    /// Default is 0 and so is the value of a state that was never assigned.
    /// </summary>
    public enum TrackingInfoValidityState
    {
		Default,
		IsValid,
		Invalid,
		InvalidQuantity,
		SecondaryKeyInvalid,
		Required,
		RequiredDeliveryPickup,
		WarningWithPrimaryIdentifier,
		WarningWithSecondaryIdentifier,
		WarningWithAllIdentifiers
    }
	public enum TransferPurchaseOrderCreationTime
	{
		[Attributes.Description("Undefined")] 
		Undefined,
		[Attributes.Description("Orders posted")] 
		OrdersPosted,
		[Attributes.Description("Orders created")] 
		OrdersCreated,
		[Attributes.Description("Orders selected")] 
		OrdersSelected
	}
    /// <summary>
    /// Bit flags for load contents: Cylinders | Hardgoods is 3, and all three together are 7. None
    /// (0) means no kind is set.
    /// </summary>
    [Flags]
	public enum TruckLoadItemType
    {
        None = 0,
        [Attributes.Description("Cylinders")]
        Cylinders = 1, // 001
        [Attributes.Description("Hardgoods")]
        Hardgoods = 2, // 010
        [Attributes.Description("Rentals")]
        Rentals = 4 // 100
    }
	public enum VolumePrintType
	{
		AllGases,
		OnlyVariableVolumeGases,
		NoGases
	}
}
