/*
 * Lists the scan error kinds for an order line. Each carries display text through
 * DescriptionAttribute, and their implicit values run from 0 to 13 in declaration order.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.ViewModels
{
	public enum OrderLineScanErrorType
	{
		[DescriptionAttribute("Duplicate Scan")]
		Duplicate,

		[DescriptionAttribute("Incorrect Item")]
		IncorrectItem,

		[DescriptionAttribute("Already Committed")]
		AlreadyCommitted,

		[DescriptionAttribute("No Connectivity")]
		NoConnectivity,

		[DescriptionAttribute("Authorization Failure")]
		AuthorizationFailure,

		[DescriptionAttribute("")]
		ServiceCallError,

		[DescriptionAttribute("Not Found")]
		NotFound,

		[DescriptionAttribute("Overpick")]
		OverPick,

		[DescriptionAttribute("Multiple Matches")]
		MultipleMatches,

		[DescriptionAttribute("Serial number already exists on this order")]
		DuplicateSerialNumber,

		[DescriptionAttribute("Not valid length")]
		InvalidLength,

		[DescriptionAttribute("Rental is not in a rented status")]
		NotInRentedStatus,

		[DescriptionAttribute("Rental is not in available status")]
		NotInAvailableStatus,

		/// <summary>
		/// None is last, so its value is 13 and default(OrderLineScanErrorType) is Duplicate.
		/// Inserting or reordering members shifts the numeric values.
		/// </summary>
		[DescriptionAttribute("")]
		None
	}
}
