/*
 * Declares three read-only strings for a cylinder detail row: invoice date, invoice number and
 * ship/return extended information.
 */
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
	public interface ICylinderDetailViewModel
	{
		string InvoiceDate { get; }
		string InvoiceNumber { get; }
		string ShipReturnExtendedInformation { get; }
	}
}
