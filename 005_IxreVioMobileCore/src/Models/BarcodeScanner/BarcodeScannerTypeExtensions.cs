using System;

namespace IxreVio.MobileCore.Models.BarcodeScanner
{
	/// <summary>
	/// Barcode scanner type extensions.
	/// </summary>
	public static class BarcodeScannerTypeExtensions
	{
		/// <summary>
		/// To the description.  Not done as an EnumToDescription, as we have some stubs in place (e.g. Unknown, which we may want to not have a description
		/// for or throw errors when requesting for it)
		/// </summary>
		/// <returns>The description.</returns>
		/// <param name="type">Type.</param>
		public static string ToDescription(this BarcodeScannerType type)
		{
			var stringTypeResult = string.Empty;

			switch (type)
			{
				case BarcodeScannerType.Industrial1D:
					stringTypeResult = "1D Industrial";
					break;
				case BarcodeScannerType.Laser:
					stringTypeResult = "Laser";
					break;
				case BarcodeScannerType.Retail1D:
					stringTypeResult = "1D Retail";
					break;
			}

			// Any scanner type not listed, such as an unknown value, returns an empty string.
			return stringTypeResult;
		}
	}
}
