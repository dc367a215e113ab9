using System.Text.RegularExpressions;

namespace IxreVio.MobileCore.Models.BarcodeScanner
{
	/// <summary>
	/// UPCA - 12 Digits
	/// UPCE - 8 Digits
	/// EAN8 - 8 Digits
	/// EAN128 - Various number/letter combinations
	/// QRCode - Various number/letter combinations
	/// </summary>
	public class Barcode
	{
		private const string GS1 = "GS1-128";
		private const string LotIdentifier = "10";
		private const string SerialIdentifier = "21";
		private const string UPCIdentifier = "01";

		/// <summary>
		/// Initializes a new instance of the Barcode class
		/// </summary>
		public Barcode(string manualEntry)
		{
			// Non-printable characters are removed before the GS1 checks, so the offsets 2, 16 and
			// 18 count printable characters only.
			Data = _TrimNonPrintableCharacters(manualEntry).Trim();

			// Manual entry never sets Status, and Symbology is set only when the data looks like
			// GS1.
			_CheckIfGs1AndHandle();
		}

		/// <summary>
		/// Initializes a new instance of the Barcode class
		/// </summary>
		public Barcode(string data, ScanType type, string symbology)
		{
			Data = _TrimNonPrintableCharacters(data).Trim();
			Status = type;

			_CheckIfGs1AndHandle();

			// A GS1 symbology detected from the data takes precedence over the symbology the
			// scanner reported.
			if (string.IsNullOrEmpty(Symbology))
			{
				Symbology = symbology;
			}

			if (Symbology != null && Symbology == GS1)
			{
				// For data already detected as GS1 this repeats the split done in
				// _CheckIfGs1AndHandle with the same result. For a 16-character GS1 value it
				// replaces the primary set there with the same 14 digits.
				_Split();
			}
			else
			{
				PrimaryBarcode = Data;
				SecondaryBarcode = null;
			}
		}

		#region Public Properties

		/// <summary>
		/// Complete string that was scanned in, useful in case of debugging this class
		/// </summary>
		public string Data { get; set; }

		/// <summary>
		/// The first portion of a GS1-128 barcode (or for QR codes). Should always be assigned
		/// when using this class.
		/// </summary>
		public string PrimaryBarcode { get; private set; }

		/// <summary>
		/// A 14 digit value that represents a UPC-A barcode (that is likely on a GS1 barcode)
		/// NULL if the barcode is not a GS1 barcode
		/// </summary>
		public string SecondaryBarcode { get; private set; }

		/// <summary>
		/// If the barcode was a retail based, industrial based, or other type of barcode (e.g. QR)
		/// </summary>
		public ScanType Status { get; private set; }

		/// <summary>
		/// The type of barcode that this was (e.g. GS1-128, UPCA, etc)
		/// </summary>
		public string Symbology { get; private set; }
		#endregion

		#region Private Methods
		/// <summary>
		/// Checks the string length and code (if it can be derived from the string) that indicates
		/// if it is a GS1 barcode.
		/// </summary>
		private void _CheckIfGs1AndHandle()
		{
			if (Data.Length > 17)
			{
				// Needs "01" followed by 14 digits and then AI "21" or "10" at index 16; the
				// Length > 17 test guarantees that Substring(16, 2) has 2
				// characters.
				if ((Data.Substring(0, 2) == UPCIdentifier && Data.Substring(16, 2) == SerialIdentifier) ||
					(Data.Substring(0, 2) == UPCIdentifier && Data.Substring(16, 2) == LotIdentifier))
				{
					Symbology = GS1;
					_Split();
				}
				else
				{
					PrimaryBarcode = Data;
					SecondaryBarcode = null;
					return;
				}
			}
			else if (Data.Length == 16)
			{
				if (Data.Substring(0, 2) == UPCIdentifier && Data.Substring(2).Length == 14)
				{
					Symbology = GS1;
					// Drops the "01" identifier, keeping the 14-digit code as the primary barcode.
					PrimaryBarcode = Data.Substring(2);
					SecondaryBarcode = null;
				}
				else
				{
					PrimaryBarcode = Data;
					SecondaryBarcode = null;
					return;
				}
			}
			else
			{
				PrimaryBarcode = Data;
				SecondaryBarcode = null;
				return;
			}
		}

		/// <summary>
		/// Called when the barcode in question is a GS1-128 barcode
		/// to the individual barcodes
		/// Must be above two conditions met:
		///		The barcode is over 16 characters
		///		The second identifier after 14 characters is not 10
		/// Makes it so that the PrimaryBarcode contains all the info we will normally need, and
		/// stores the UPCA into the 14-digits SecondaryBarcode property
		/// </summary>
		private void _Split()
		{
			// Serial case: the 14 digits after "01" go to SecondaryBarcode and everything after
			// the AI at index 16 becomes primary. With the lot AI "10", only the 14-digit code is
			// kept.
			if (Data.Length > 17 && Data.Substring(16, 2) != LotIdentifier)
			{
				SecondaryBarcode = Data.Substring(2, 14);
				PrimaryBarcode = Data.Substring(18);
			}
			else
			{
				PrimaryBarcode = Data.Length >= 16 ? Data.Substring(2, 14) : Data;
				SecondaryBarcode = null;
			}
		}

		/// <summary>
		/// Uses a regular expression to remove any non-printable characters
		/// </summary>
		private string _TrimNonPrintableCharacters(string stringToCheck)
		{
			// Matches any run of characters outside printable ASCII (space through tilde); a null
			// input throws.
			var rgx = new Regex("[^ -~]*");

			return rgx.Replace(stringToCheck, string.Empty);
		}
		#endregion
	}
}
