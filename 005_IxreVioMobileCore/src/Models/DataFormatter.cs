/*
 * Builds display and print strings for addresses, names, codes, order numbers and zip codes,
 * mostly by running inputs through NullTrim and padding them to lengths held in CoreConstants.
 * Both address overloads use FormatCityStateZip, which relies on FormatZipCode to choose US or
 * Canadian formatting and to blank out values that fail validation. The padding extensions at the
 * end back the branch, location, customer, vendor, order and supplier formatters, so each of those
 * fields comes out at a fixed width.
 */
using System;
using System.Linq;
using System.Text;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.Models
{
    public static class DataFormatter
    {
		/// <summary>
		/// The city/state/zip line is added after a CRLF only when it is not blank. When the
		/// address line is empty, the result starts with that CRLF before going through NullTrim.
		/// </summary>
		public static string FormatAddress(string addressLineOneOrTwo, string city, string state, string unformattedZip)
		{
			var addressBuilder = new StringBuilder();

			addressBuilder.Append(addressLineOneOrTwo);

			var cityStateZip = FormatCityStateZip(city, state, unformattedZip);

			if (!string.IsNullOrWhiteSpace(cityStateZip))
			{
				addressBuilder.AppendFormat("\r\n{0}", cityStateZip);
			}

			return addressBuilder.ToString().NullTrim();
		}

		/// <summary>
		/// Each non-blank part is trimmed and followed by CRLF, so the result ends with CRLF when
		/// city/state/zip is blank. Unlike the other overload, this result does not go through
		/// NullTrim.
		/// </summary>
		public static string FormatAddress(string addressLine1, string addressLine2, string city, string state, string unformattedZip)
        {
			var addressBuilder = new StringBuilder();

			if (!string.IsNullOrWhiteSpace(addressLine1))
			{
				addressBuilder.AppendFormat("{0}\r\n", addressLine1.Trim());
			}

			if (!string.IsNullOrWhiteSpace(addressLine2))
			{
				addressBuilder.AppendFormat("{0}\r\n", addressLine2.Trim());
			}

			var cityStateZip = FormatCityStateZip(city, state, unformattedZip);

            if (!string.IsNullOrWhiteSpace(cityStateZip))
			{
				addressBuilder.AppendFormat("{0}", cityStateZip.Trim());
			}

			return addressBuilder.ToString();
        }

        public static string FormatBranch(string branch)
        {
            // PadLeft never shortens its input, so a branch already longer than BranchLength comes
            // back unchanged apart from upper-casing.
            return branch.PadLeftBlankFill(CoreConstants.BranchLength).ToUpper();
        }

        public static string FormatBranchForPrinting(string branch)
        {
            // Same as FormatBranch, but fills with PrintingBlankCharacterPlaceHolder instead of
            // spaces.
            return branch.PadLeftBlankFillForPrinting(CoreConstants.BranchLength).ToUpper();
        }

        public static string FormatCardNumber(string cardNumber)
        {
            cardNumber = cardNumber.NullTrim();
            // Inputs of four characters or fewer are kept whole: "123" gives "****123", and
            // "12345678" gives "****5678".
            var lastFourCharactersOfCardNumber = cardNumber.Length <= 4 ? cardNumber : cardNumber.Substring(cardNumber.Length - 4);
            return "****" + lastFourCharactersOfCardNumber;
        }

		public static string FormatCityStateZip(string city, string state, string unformattedZip)
		{
			// With a blank state, the inner NullTrim keeps a space from sitting in front of the
			// zip.
			var cityStateZip = city.NullTrim() + ", " + (state.NullTrim() + " " + FormatZipCode(unformattedZip)).NullTrim();

			// With a blank city the text begins with ", ", so the comma is removed here and only
			// the leading space remains for the following NullTrim.
			cityStateZip = cityStateZip.TrimStart(',');

			return cityStateZip.NullTrim();
		}

		public static string FormatCustomerCode(string customerCode)
        {
			// With AreFieldsExpanded set, the code is only trimmed and upper-cased. Otherwise it
			// is zero-filled on the left, so "42" with a CustomerCodeLength of 4 becomes "0042".
			return CoreConstants.AreFieldsExpanded
					   ? customerCode.Trim().ToUpper()
					   : customerCode.PadLeftZeroFill(CoreConstants.CustomerCodeLength).ToUpper();
		}

        public static string FormatLocation(string location)
        {
            return location.PadLeftBlankFill(CoreConstants.LocationLength).ToUpper();
        }

        public static string FormatLocationForPrinting(string location)
        {
            return location.PadLeftBlankFillForPrinting(CoreConstants.LocationLength).ToUpper();
        }

        public static string FormatName(string firstName, string lastName)
        {
            return FormatName(firstName, string.Empty, lastName);
        }

        public static string FormatName(string firstName, string middleInitial, string lastName)
        {
            // A present initial gets a period, and it is dropped when firstName is blank: "Ann",
            // "B", "Lee" gives "Ann B. Lee", while "", "B", "Lee" gives "Lee".
            middleInitial = !string.IsNullOrWhiteSpace(middleInitial) ? $"{middleInitial}." : string.Empty;

            if (string.IsNullOrWhiteSpace(firstName))
            {
                middleInitial = string.Empty;
            }

            // Blank parts are filtered out before joining, so missing names never leave double
            // spaces.
            return string.Join(" ", new [] { firstName.NullTrim(), middleInitial.NullTrim(), lastName.NullTrim() }.Where(name => !string.IsNullOrWhiteSpace(name)).ToList());
        }

        public static string FormatOrderNumber(long orderNumber)
        {
            // With an OrderNumberLength of 8, 123 becomes "00000123". Longer numbers are left as
            // they are.
            return orderNumber.ToString().PadLeftZeroFill(CoreConstants.OrderNumberLength) ?? "";
        }

        public static string FormatOrderNumber(long orderNumber, int sequenceNumber)
        {
            // Order 123 with sequence 5 gives the padded order number, a hyphen, then "05".
            return FormatOrderNumber(orderNumber) + '-' + FormatSequenceNumber(sequenceNumber);
        }

        public static string FormatRefreshText(bool isRefreshing, DateTime? lastRefreshDateTime)
        {
            if (isRefreshing)
            {
                return "Syncing";
            }

            // The {1:t} format writes only the short time of the current culture. When not
            // refreshing and with no time, the result is empty.
            return lastRefreshDateTime.HasValue ? string.Format("{0} {1:t}", "Last synced", lastRefreshDateTime) : string.Empty;
        }

        public static string FormatSequenceNumber(int sequenceNumber)
        {
            // 5 becomes "05", and 123 stays "123".
            return sequenceNumber.ToString().PadLeftZeroFill(2) ?? "";
        }

        public static string FormatSupplierPart(string supplier, string part)
        {
            // The supplier is padded to three characters so parts line up: "AB", "X1" gives "AB
            // X1".
            return supplier.NullTrim().PadRightBlankFill(3) + ' ' + part.NullTrim();
        }

        public static string FormatSupplierPartLocation(string supplier, string part, string location)
        {
            // FormatLocation pads and then Trim removes that padding again, so only its NullTrim
            // and upper-casing carry over. The same holds in the parens variant.
            return FormatSupplierPart(supplier, part) + "    " + FormatLocation(location).Trim();
        }

        public static string FormatSupplierPartLocationParens(string supplier, string part, string location)
        {
            return FormatSupplierPart(supplier, part) + "  (" + FormatLocation(location).Trim() + ')';
        }

        public static string FormatUom(string name, decimal count, int decimalsInQuantity)
        {
            // The count text comes from the decimal ToString extension that takes
            // decimalsInQuantity, giving "name (count)".
            return $"{name} ({count.ToString(decimalsInQuantity)})";
        }

        public static string FormatVendor(string vendor)
        {
            // Same rule as FormatCustomerCode, using VendorLength for the zero fill.
            return CoreConstants.AreFieldsExpanded
                       ? vendor.Trim().ToUpper()
                       : vendor.PadLeftZeroFill(CoreConstants.VendorLength).ToUpper();
        }

        public static string FormatZipCode(string rawZipCode)
        {
            var formattedZipCode = string.Empty;

            // The first character picks the US or Canadian path. A result that fails the matching
            // validator becomes empty, so FormatCityStateZip then shows only city and state.
            if (rawZipCode.IsStartCharacterForUSZipCode())
            {
                formattedZipCode = rawZipCode.FormatUsZipCode();

                if (!formattedZipCode.IsValidUSZipCode())
                {
                    formattedZipCode = string.Empty;
                }
            }
            else
            {
                formattedZipCode = rawZipCode.FormatCanadianZipCode();

                if (!formattedZipCode.IsValidCanadianZipCode())
                {
                    formattedZipCode = string.Empty;
                }
            }

            return formattedZipCode;
        }

        /// <summary>
        /// Every padding helper runs NullTrim first and never truncates: a value at or beyond
        /// length is returned unpadded.
        /// </summary>
        public static string PadLeftBlankFill(this string data, int length)
        {
            return data.NullTrim().PadLeft(length);
        }

        public static string PadLeftBlankFillForPrinting(this string data, int length)
        {
            // Uses PrintingBlankCharacterPlaceHolder as the fill so that blanks show up in printed
            // output.
            return data.NullTrim().PadLeft(length, CoreConstants.PrintingBlankCharacterPlaceHolder);
        }

        public static string PadLeftZeroFill(this string data, int length)
        {
            return data.NullTrim().PadLeft(length, '0');
        }

        public static string PadRightBlankFill(this string data, int length)
        {
            return data.NullTrim().PadRight(length);
        }

        public static string PadRightBlankFillForPrinting(this string data, int length)
        {
            return data.NullTrim().PadRight(length, CoreConstants.PrintingBlankCharacterPlaceHolder);
        }
    }
}
