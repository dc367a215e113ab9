/*
 * Declares a scanned barcode row whose IsMatch flag is writable, while progress, status and
 * warning text are read-only.
 */
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
	public interface ICylinderScanViewModel
	{
		string Barcode { get; }
		bool IsMatch { get; set; }
		bool IsMatchInProgress { get; }
		string Status { get; }
		string WarningMessage { get; }
	}
}
