/*
 * Keys numbered explicitly from 1 to 30, one for each kind of stored application data. No member
 * is 0, so an uninitialized value of this type matches no key. The explicit numbers keep every key
 * fixed even if members are reordered or new ones are added.
 */
namespace IxreVio.MobileCore.Models.Sqlite
{
	public enum ApplicationDataAccessKeyType
	{
		NoteTemplates = 1,
		AutoSelectOverrides = 2,
		BulkGasBulkTypes = 3,
		CaregiverConfiguration = 4,
		PickupReasons = 5,
		CreditCardUrls = 6,
		UndeliverableReasons = 7,
		MobilePrinters = 8,
		RentalUnitsOfMeasure = 9,
		ShipVias = 10,
		ReceiptConfigurations = 11,
		RouteCredentials = 12,
		TimsPrinters = 13,
		ScannerApplications = 14,
		OrderHistory = 15,
		Order = 16,
		CylinderCoordinates = 17,
		EiScreenDefinition = 18,
		Documents = 19,
		LocalPaginationInfo = 20,
		JsonLogging = 21,
		OrderConfiguration = 22,
		ApplicationConfiguration = 23,
		CylinderConfiguration = 24,
		ProspectsConfiguration = 25,
		TrucksConfiguration = 26,
		LocationsConfiguration = 27,
		JsonLog = 28,
		ExtendedInformationScreenInstance = 29,
        LoadScanCache = 30
	}
}
