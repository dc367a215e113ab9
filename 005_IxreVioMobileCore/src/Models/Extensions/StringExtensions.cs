using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using IxreVio.MobileCore.Models.Attributes;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models.Extensions
{
	public static class StringExtensions
	{
		/// <summary>
		/// Returns the Tag ID string with the specified format.
		/// The original tag string is returned if it does not meet the specified format.
		/// </summary>
		/// <returns>The tag identifier format.</returns>
		/// <param name="tagId">Tag identifier.</param>
		/// <param name="format">Format.</param>
		public static string ApplyTagIdFormat(this string tagId, TagFormat format)
		{
			// Item1 of this tuple is set on every branch but never read; only Item2 is returned,
			// so an over-length tag comes back untrimmed and in its original case.
			Tuple<bool, string> EvaluateParseTagAndFormat = new Tuple<bool, string>(true, tagId);
			// Trim and upper-casing happen before the length check, so "  abc12 " counts as 5
			// characters and returns "ABC12".
			string tagIdUpper = tagId.Trim().ToUpper();

			switch (format)
			{
				case TagFormat.SixDigitLeftJustified:
					EvaluateParseTagAndFormat = tagIdUpper.Length > 6 ? new Tuple<bool, string>(false, tagId) : new Tuple<bool, string>(true, tagIdUpper);
					break;
				case TagFormat.SixDigitZeroFilled:
					// IsNumber checks the untrimmed tagId, so " 123" counts as not numeric and is
					// returned as "123" without zero fill; "123" becomes "000123".
					EvaluateParseTagAndFormat = tagIdUpper.Length > 6 ? new Tuple<bool, string>(false, tagId) : IsNumber(tagId) ? new Tuple<bool, string>(true, tagIdUpper.PadLeft(6, '0')) : new Tuple<bool, string>(true, tagIdUpper);
					break;
				case TagFormat.TwelveDigitLeftJustified:
					EvaluateParseTagAndFormat = tagIdUpper.Length > 12 ? new Tuple<bool, string>(false, tagId) : new Tuple<bool, string>(true, tagIdUpper);
					break;
				case TagFormat.TwelveDigitZeroFilled:
					EvaluateParseTagAndFormat = tagIdUpper.Length > 12 ? new Tuple<bool, string>(false, tagId) : IsNumber(tagId) ? new Tuple<bool, string>(true, tagIdUpper.PadLeft(12, '0')) : new Tuple<bool, string>(true, tagIdUpper);
					break;
				case TagFormat.TwentyFourDigitLeftJustified:
					EvaluateParseTagAndFormat = tagIdUpper.Length > 24 ? new Tuple<bool, string>(false, tagId) : new Tuple<bool, string>(true, tagIdUpper);
					break;
				case TagFormat.TwentyFourDigitZeroFilled:
					EvaluateParseTagAndFormat = tagIdUpper.Length > 24 ? new Tuple<bool, string>(false, tagId) : IsNumber(tagId) ? new Tuple<bool, string>(true, tagIdUpper.PadLeft(24, '0')) : new Tuple<bool, string>(true, tagIdUpper);
					break;
			}

			return EvaluateParseTagAndFormat.Item2;
		}

		/// <summary>
		/// Removes hyphens, parenthesis, and spaces from a phone number and returns an integer with the result
		/// </summary>
		/// <param name="number"></param>
		/// <returns>Returns an integer with the phone number </returns>
		public static long CleanPhoneNumber(this string number)
		{
			string cleanPhoneNumber = number.Replace("-", string.Empty);
			cleanPhoneNumber = cleanPhoneNumber.Replace("(", string.Empty);
			cleanPhoneNumber = cleanPhoneNumber.Replace(")", string.Empty);
			cleanPhoneNumber = cleanPhoneNumber.Replace(" ", string.Empty);

			// Only hyphens, parentheses and spaces are stripped, so a dot or a leading plus sign
			// reaches Convert.ToInt64 and throws FormatException. An input made only of those
			// separators returns 0.
			return string.IsNullOrEmpty(cleanPhoneNumber.NullTrim()) ? 0 : Convert.ToInt64(cleanPhoneNumber);
		}

		/// <summary>
		/// Determines if a string contains another string using the comparison given
		/// </summary>
		/// <returns></returns>
		/// <param name="str">The string to check if the it contains a string</param>
		/// <param name="compare">The string to check for in the source string</param>
		/// <param name="comparison">The comparsion to use when checking</param>
		public static bool Contains(this string str, string compare, StringComparison comparison)
		{
			// With a null str the lifted comparison is null >= 0, which is false, so a null source
			// gives false rather than throwing.
			return str?.IndexOf(compare, comparison) >= 0;
		}

		/// <summary>
		/// Parses the raw text into a list of possible phone numbers that can then be called via the dialer on the device.  Will not do any clean-up (e.g.
		/// make sure there are 10 digits, or adds missing punctuation), and instead just pull apart what it thinks are phone numbers.
		/// </summary>
		/// <returns></returns>
		public static IList<string> ParsePhoneNumbers(this string text)
		{
			var listofPhoneNumbers = new List<string>();

			if (!string.IsNullOrWhiteSpace(text))
			{
				// The optional leading 1 and the area code mean both "(555) 123-4567" and a bare
				// "123-4567" match. The trailing (?:$|\D) consumes one non-digit, so that
				// character cannot begin the next match.
				var phoneNumberMatchObjects = Regex.Matches(text, "1?(?:\\(?(\\d{3})\\)?)?(?: |-)?(\\d{3})(?: |-)(\\d{4})(?:$|\\D)", RegexOptions.Singleline);

				var phoneNumberParts = new List<string>();

				foreach (Match possiblePhoneNumber in phoneNumberMatchObjects)
				{
					phoneNumberParts.Clear();

					// Group 0 is the whole match and is longer than 4 characters, so the length
					// test drops it. An area code group that did not take part yields an empty
					// string, which fails int.TryParse.
					foreach (var phoneNumberPart in possiblePhoneNumber.Groups)
					{
						if (phoneNumberPart.ToString().Count() <= 4 && int.TryParse(phoneNumberPart.ToString(), out _))
						{
							phoneNumberParts.Add(phoneNumberPart.ToString());
						}
					}

					// Three parts mean an area code was captured; otherwise only the 3- and
					// 4-digit groups remain and the number is written as "123-4567".
					if (phoneNumberParts.Count == 3)
					{
						listofPhoneNumbers.Add($"({phoneNumberParts[0]}) {phoneNumberParts[1]}-{phoneNumberParts[2]}");
					}
					else
					{
						listofPhoneNumbers.Add($"{phoneNumberParts[0]}-{phoneNumberParts[1]}");
					}
				}
			}

			return listofPhoneNumbers;
		}

		/// <summary>
		/// Formats the canadian zip code.
		/// </summary>
		/// <returns>A formatted Zip Code with a white space between 3rd and 4th digits</returns>
		public static string FormatCanadianZipCode(this string zip)
		{
			zip = zip.RemoveNonDigitsAndLetters();
			// Characters past the sixth are dropped, so "K1A0B1X" gives "K1A 0B1"; letter case is
			// kept as given.
			zip = zip.Length > 6 ? zip.Substring(0, 6) : zip;

			return zip?.Length <= 3 ? zip : zip?.Substring(0, 3) + " " + zip?.Substring(3);
		}

		/// <summary>
		/// Formats the amount with a dollar sign in front and a decimal precision of 2.  If a currency like $1.00 or 100 is passed, the
		/// result would be $1.00.  If the amount passed in is larger than two decimal places, no rounding is done and instead shifting is done, for example
		/// $1.235 will go to $12.35.
		/// Removes anything else that is not a number or period (except the existing $ and , we allow those)
		/// </summary>
		public static string FormatCurrency(this string currencyAmount)
		{
			string formattedAmount = "$0.00";

			// Every character other than digits and periods is stripped, so a minus sign is lost
			// and "-5" gives "$0.05".
			currencyAmount = string.IsNullOrWhiteSpace(currencyAmount) ? string.Empty : Regex.Replace(currencyAmount, @"[^0-9\.]", string.Empty);

			if (currencyAmount.Contains("."))
			{
				// With a period present the amount is rounded to 2 places (midpoint away from
				// zero) and is not shifted, so "1.235" gives "$1.24". An unparsable value such as
				// "1.2.3" gives $0.00.
				formattedAmount = $"{currencyAmount.ToDecimal(2):C}";
			}
			else
			{
				// With no period the last two digits are taken as cents: "5" gives "0.05", "42"
				// gives "0.42" and "1235" gives "12.35".
				if (Regex.IsMatch(currencyAmount, @"^([\d]{1})$"))
				{
					currencyAmount = Regex.Replace(currencyAmount, @"(\d{1})", "0.0$1");
				}
				else if (Regex.IsMatch(currencyAmount, @"^([\d]{2})$"))
				{
					currencyAmount = Regex.Replace(currencyAmount, @"(\d{2})", "0.$1");
				}
				else if (Regex.IsMatch(currencyAmount, @"^([\d]{1,100})([\d]{2})$"))
				{
					currencyAmount = Regex.Replace(currencyAmount, @"^([\d]{1,100})([\d]{2})$", "$1.$2");
				}

				if (!string.IsNullOrEmpty(currencyAmount))
				{
					// :C uses the current culture, so the symbol and separators follow device
					// settings rather than always showing "$".
					formattedAmount = $"{Convert.ToDecimal(currencyAmount):C}";
				}
			}

			return formattedAmount;
		}

		/// <summary>
		/// Strip out white space from a string that is a comma separated list of email addresses
		/// </summary>
		/// <param name="email"></param>
		/// <returns></returns>
		public static string FormatMultipleEmailsAsOneString(this string email)
		{
			var splitOutEmails = email.NullTrim().Split(',').Where(singleEmail => !string.IsNullOrWhiteSpace(singleEmail.NullTrim()));

			return string.Join(", ", splitOutEmails.Select(singleEmail => singleEmail.NullTrim()));
		}

		/// <summary>
		/// Returns the formatted phone number (or only its digits if that fails)
		/// </summary>
		/// <param name="number"></param>
		/// <returns></returns>
		public static string FormatPhoneNumber(this string number)
		{
			return FormatPhoneNumber(number, false);
		}

		/// <summary>
		/// Formats the phone number.
		/// </summary>
		/// <returns>The phone number.</returns>
		/// <param name="number">The phone number to format</param>
		/// <param name="emptyIfCannotFormat">If set to <c>true</c> the output will be empty when the number cannot be formatted, if set to <c>false</c>
		/// the digits of the number are returned in that case.</param>
		public static string FormatPhoneNumber(this string number, bool emptyIfCannotFormat)
		{
			// Because all non-digits are removed first, a leading country code 1 leaves 11 digits,
			// which matches neither pattern.
			string formattedNumber = number.RemoveNonDigits();
			string result = formattedNumber;

			if (!string.IsNullOrEmpty(formattedNumber))
			{
				if (Regex.IsMatch(formattedNumber, @"^(\d{3})(\d{4})$"))
				{
					result = Regex.Replace(formattedNumber, @"(\d{3})(\d{4})", "$1-$2");
				}
				else if (Regex.IsMatch(formattedNumber, @"^(\d{3})(\d{3})(\d{4})$"))
				{
					result = Regex.Replace(formattedNumber, @"(\d{3})(\d{3})(\d{4})", "($1) $2-$3");
				}
				else
				{
					if (emptyIfCannotFormat)
					{
						result = string.Empty;
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Formats the supplier part numbers so that 866HAS is formatted to 866 HAS
		/// NOTE: may be able to combine with other function that does similar, but
		/// at this time, no way to do it without breaking something else
		/// </summary>
		/// <param name="supplierPart"></param>
		public static string FormatSupplierPart(this string supplierPart)
		{
			// A 3-character part splits 2+1, for example "866" becomes "86 6". Longer parts split
			// 3+rest through DataFormatter. Null input throws.
			return supplierPart.Length < 3
				? supplierPart
				: supplierPart.Length == 3
				? supplierPart.Substring(0, 2) + " " + supplierPart.Substring(2)
				: DataFormatter.FormatSupplierPart(supplierPart.Substring(0, 3), supplierPart.Substring(3, supplierPart.Length - 3));
		}

		/// <summary>
		/// Formats the us zip code.
		/// </summary>
		/// <returns>A formatted Zip Code with a hyphen inserted between the 5th and 6th string characters.</returns>
		/// <param name="zip">Zip.</param>
		public static string FormatUsZipCode(this string zip)
		{
			zip = zip.RemoveNonDigits();

			zip = zip.Length > 9 ? zip.Substring(0, 9) : zip;

			// Digits past the ninth are dropped, so "123456789012" gives "12345-6789". A 6-digit
			// input gives "12345-6".
			return zip?.Length <= 5 ? zip : zip?.Substring(0, 5) + "-" + zip?.Substring(5);
		}

		/// <summary>
		/// Determines whether this instance is number the specified stringValue.
		/// </summary>
		/// <returns><c>true</c> if this instance is number the specified stringValue; otherwise, <c>false</c>.</returns>
		/// <param name="stringValue">String value.</param>
		public static bool IsNumber(this string stringValue)
		{
			var isNumber = true;

			// An empty string returns true because the loop never runs; a null string throws.
			foreach (var s in stringValue.ToCharArray())
			{
				isNumber = isNumber && char.IsDigit(s);
			}

			return isNumber;
		}

		/// <summary>
		/// Determines whether the specified string is a valid start-character for us zip code
		/// </summary>
		/// <returns><c>true</c> if this instance is start character for us zip code the specified string; otherwise, <c>false</c>.</returns>
		/// <param name="str">String.</param>
		public static bool IsStartCharacterForUSZipCode(this string str)
		{
			// Only the first character is tested, and a string with leading whitespace fails
			// because that first character is a space.
			return !string.IsNullOrWhiteSpace(str) && Regex.Match(str.Substring(0, 1), "^[0-9]+").Success;
		}

		/// <summary>
		/// Determines whether this instance is valid canadian zip code the specified str.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid canadian zip code the specified str; otherwise, <c>false</c>.</returns>
		/// <param name="str">String.</param>
		public static bool IsValidCanadianZipCode(this string str)
		{
			// Letters must be upper case and separated by exactly one space. The first letter
			// excludes W, which the later positions allow.
			return Regex.Match(str, @"^[ABCEGHJKLMNPRSTVXY]\d[ABCEGHJKLMNPRSTVWXY]\ \d[ABCEGHJKLMNPRSTVWXY]\d$").Success;
		}

		/// <summary>
		/// Determines whether this instance is valid US zip code the specified str.
		/// </summary>
		/// <returns><c>true</c> if this instance is valid US zip code the specified str; otherwise, <c>false</c>.</returns>
		/// <param name="str">String.</param>
		public static bool IsValidUSZipCode(this string str)
		{
			// Accepts "12345", "12345-6789" or "12345 6789"; no other separator is matched.
			return Regex.Match(str, @"^\d{5}(?:[-\s]\d{4})?$").Success;
		}

		/// <summary>
		/// An extension method that can be easily test and applys a trim to the string.
		/// </summary>
		/// <param name="str">If the str is empty or null it is returned as it is, else it will return a
		/// trimmed string</param>
		public static string Map(this string str)
		{
			if (!string.IsNullOrEmpty(str))
			{
				return str.Trim();
			}

			return str;
		}

		/// <summary>
		/// Does the NullTrim on "this" and the compare string and sees if they evaluate to equal.  The string comparison being used is StringComparison.CurrentCultureIgnoreCase 
		/// since they are strings without culture specific items (e.g. currency amounts)
		/// </summary>
		/// <param name="this">This.</param>
		/// <param name="compareString">Compare string</param>
		public static bool Matches(this string @this, string compareString)
		{
			return string.Equals(@this.NullTrim(), compareString.NullTrim(), StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Returns a Trimmed string or string.Empty for nulls
		/// </summary>
		/// <param name="str">The string we are checking</param>
		public static string NullTrim(this string str)
		{
			if (str != null)
				return str.Trim();

			return string.Empty;
		}

		/// <summary>
		/// Parses the given string into a supplier part and part number based on the formatting rules below
		/// </summary>
		/// <param name="stringToParse">String to parse.</param>
		public static Tuple<string, string> ParseStringIntoSupplierPart(this string stringToParse)
		{
			string supplier;
			string partNumber;

			// A space at index 0 to 3 splits the string there, so "AB 123" gives ("AB", "123").
			int indexOfSpaceInString = stringToParse.IndexOf(' ');

			// If there is a space in the first four characters assume that part with the space is the supplier, and the rest is
			// the part number
			if ((indexOfSpaceInString != -1) && (indexOfSpaceInString <= 3))
			{
				supplier = stringToParse.Substring(0, indexOfSpaceInString);
				partNumber = stringToParse.Substring(indexOfSpaceInString + 1);
			}
			else
			{
				// With no usable space, a 3-character string splits 2+1 and longer strings split
				// 3+rest. A string shorter than 3 is all supplier, with an empty part number.
				supplier = stringToParse.Length == 3 ? stringToParse.Substring(0, 2) : stringToParse.Substring(0, Math.Min(3, stringToParse.Length));
				partNumber = stringToParse.Length == 3 ? stringToParse.Substring(2, 1) : stringToParse.Substring(Math.Min(3, stringToParse.Length));
			}

			return new Tuple<string, string>(supplier, partNumber);
		}


		/// <summary>
		/// Changes all whitespace into a single space
		/// </summary>
		/// <returns>The whitespace.</returns>
		/// <param name="value">Value.</param>
		public static string ReduceWhitespace(this string value)
		{
			var sb = new StringBuilder();
			var previousWasWhitespace = false;

			for (int i = 0; i < value.Length; i++)
			{
				if (char.IsWhiteSpace(value[i]))
				{
					if (previousWasWhitespace)
					{
						continue;
					}

					// Only the first character of a whitespace run is kept, so a tab followed by
					// spaces leaves just the tab rather than a space.
					previousWasWhitespace = true;
				}
				else
				{
					previousWasWhitespace = false;
				}

				sb.Append(value[i]);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Removes all non digits from a string.
		/// Returns a cleaned string or an empty string.
		/// </summary>
		/// <returns>The non decimals.</returns>
		/// <param name="str">String.</param>
		public static string RemoveNonDigits(this string str)
		{
			var rgx = new Regex("[^0-9]");

			return str != null ? rgx.Replace(str, string.Empty) : string.Empty;
		}

		/// <summary>
		/// Removes all non digits and non letters from a string.
		/// Returns a cleaned string or an empty string.
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string RemoveNonDigitsAndLetters(this string str)
		{
			var rgx = new Regex("[^0-9A-Za-z]");

			return str != null ? rgx.Replace(str, string.Empty) : string.Empty;
		}

		/// <summary>
		/// Removes all non digits except the period.
		/// Returns a cleaned string or an empty string.
		/// </summary>
		/// <returns>The non digits except period.</returns>
		/// <param name="str">String.</param>
		public static string RemoveNonDigitsExceptPeriod(this string str)
		{
			var rgx = new Regex("[^0-9\\.]");

			return str != null ? rgx.Replace(str, string.Empty) : string.Empty;
		}

		/// <summary>
		/// Same as calling the Contains extension method.  Introduced due to inability to uniquely path the Contains method
		/// when calling on a string type from a bound platform (which does not recognize extension methods on the string class)
		/// </summary>
		/// <param name="str">The string to check if the it contains a string</param>
		/// <param name="compare">The string to check for in the source string</param>
		/// <param name="comparison">The comparsion to use when checking</param>
		public static bool StringContains(string str, string compare, StringComparison comparison)
		{
			// Calls the three-argument extension above rather than string.Contains, so a null str
			// returns false.
			return str.Contains(compare, comparison);
		}

		/// <summary>
		/// Does the NullTrim on "this" and the compare string and sees if they evaluate to equal, ignoring case.  The string comparison being used is StringComparison.CurrentCultureIgnoreCase 
		/// since they are strings without culture specific items (e.g. currency amounts)
		/// </summary>
		/// <param name="this">This.</param>
		/// <param name="compareString">Compare string</param>
		public static bool StringsNullTrimMatchIgnoreCase(this string @this, string compareString)
		{
			return string.Equals(@this.NullTrim(), compareString.NullTrim(), StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Takes a credit card number and returns the last four characters of it, or pads left with "*" if there are only four characters
		/// or less in the credit card number
		/// </summary>
		/// <returns>The credit card number last four digits.</returns>
		/// <param name="cardNumber">Card number.</param>
		public static string ToCreditCardNumberLastFourDigits(this string cardNumber)
		{
			cardNumber = cardNumber.NullTrim();
			int cardNumberLength = cardNumber.Length;
			// "12" gives "**12"; "4111111111111111" gives "1111"; null or blank gives "****".
			return cardNumberLength <= 4 ? cardNumber.PadLeft(4, '*') : cardNumber.Substring(cardNumberLength - 4);
		}

		/// <summary>
		/// Takes the price string (e.g. $5.70) and returns the cost as an integer value.  So the 5.70 would become a 70 (returned).
		/// Example "($0.02)" represents the negative value for two cents.
		/// </summary>
		/// <returns>The cylinder exchange quantity.</returns>
		/// <param name="text">Price Text</param>
		public static int? ToCylinderExchangeQuantity(this string text)
		{
			int? cost = null;
			// Only the digits after the first period are read, so the sign and dollar part are
			// ignored: "($0.02)" yields 2, not -2.
			var regEx = new Regex(@"\.([0-9]+)");
			Match match = regEx.Match(text.Trim());

			if (match.Success && match.Groups.Count >= 1 && int.TryParse(match.Groups[1].Value, out int value))
			{
				cost = value;
			}

			// A value of 100 or more is treated as invalid, so "$1.234" returns null. A missing
			// period, or too many digits for int, also returns null.
			return (cost == null || cost >= 100) ? null : cost;
		}

		/// <summary>
		/// Takes the given string and converts it into a decimal.  There are no decimal places used
		/// as a override exception has been placed upon using the decimal to go with business requirements.
		/// When unable to convert 0.00 is returned.
		/// </summary>
		public static decimal ToDecimal(this string @this)
		{
			// Rounds to whole units away from zero, so "2.5" gives 3.
			return ToDecimal(@this, 0);
		}

		/// <summary>
		/// Takes the given string and converts it into a decimal.  It will round and depending on the decimals
		/// If the string is empty or null or not a legal decimal 0 will be returned
		/// </summary>
		/// <returns>The decimal.</returns>
		/// <param name="this">This.</param>
		/// <param name="decimals">Max number of decimals that can be set</param>
		public static decimal ToDecimal(this string @this, int decimals)
		{
			decimal result = 0;

			if (!string.IsNullOrWhiteSpace(@this))
			{
				// A failed parse leaves result at 0. Parsing uses the current culture, so the
				// decimal separator follows device settings.
				decimal.TryParse(@this.NullTrim(), out result);
			}

			return Math.Round(result, decimals, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Gets an enum value base on it's description attribute
		/// </summary>
		public static TEnum ToEnum<TEnum>(this string description)
			where TEnum : Enum
		{
			TEnum result = default(TEnum);
			var isFound = false;

			foreach (var value in Enum.GetValues(typeof(TEnum)))
			{
				// Reads the DescriptionAttribute on each enum field and compares it
				// case-insensitively under the current culture. The first match in enum value
				// order wins.
				if (value.GetType()
						 .GetRuntimeField(value.ToString())
						 ?.GetCustomAttribute(typeof(DescriptionAttribute)) is DescriptionAttribute attribute &&
					string.Equals(attribute.Description, description, StringComparison.CurrentCultureIgnoreCase))
				{
					result = (TEnum)value;
					isFound = true;

					break;
				}
			}

			if (!isFound)
			{
				// Throws when no description matches, including for a null description, instead of
				// returning default(TEnum).
				throw new Exception($"{description} is not a supported DescriptionAttribute for enum of type {typeof(TEnum)}");
			}

			return result;
		}

		/// <summary>
		/// Runs the TryParseExact.
		/// </summary>
		/// <returns><c>true</c>, if parse exact was tryed, <c>false</c> otherwise.</returns>
		/// <param name="date">Date.</param>
		/// <param name="formats">Formats</param>
		/// <param name="outDateTime">Out date time.</param>
		public static bool TryParseDate(this string date, string[] formats, out DateTime outDateTime)
		{
			var cultureInfo = new System.Globalization.CultureInfo("en-US");
			// Two-digit years are read within the 100 years ending fifty years from now; in a year
			// N, "yy" maps into N-49 through N+50.
			cultureInfo.Calendar.TwoDigitYearMax = DateTime.Now.Year + 50;
			outDateTime = new DateTime();

			DateTime dateTimeResult;
			bool successful = DateTime.TryParseExact(date, formats, cultureInfo, System.Globalization.DateTimeStyles.None, out dateTimeResult);

			if (successful)
			{
				outDateTime = dateTimeResult;
			}

			return successful;
		}

		/// <summary>
		/// Takes the string and parses it into a long and int value - the long is the order number, the int is the sequence number if there in the format
		/// of 12 digits that start with the long (orderNumber) with the remaining items being the sequence number (e.g. 100000234510102 where
		/// 1000002345101 would be the orderNumber and 02 would be the sequenceNumber.
		/// </summary>
		/// <returns><c>true</c>, if string to order number was parsed, <c>false</c> otherwise.</returns>
		/// <param name="stringToParse">String to parse.</param>
		/// <param name="orderNumber">Order number.</param>
		/// <param name="sequenceNumber">Sequence number.</param>
		public static bool TryParseStringToOrderNumber(this string stringToParse, out long orderNumber, out int sequenceNumber)
		{
			bool found = false;
			orderNumber = 0;
			sequenceNumber = 0;

			var orderNumberString = stringToParse.Trim();

			if (orderNumberString.Contains("-"))
			{
				var splitOrder = orderNumberString.Split('-');

				if (splitOrder.Length < 2)
				{
					found = false;
				}
				else
				{
					// "2345-2" becomes the order part zero-filled to OrderNumberLength followed by
					// "02". The else path is unreachable because Split always yields at least 2
					// parts when a hyphen is present.
					orderNumberString = DataFormatter.PadLeftZeroFill(splitOrder[0], CoreConstants.OrderNumberLength) + DataFormatter.PadLeftZeroFill(splitOrder[1], 2);
				}
			}

			if ((orderNumberString.Length > 0) && (orderNumberString.Length <= (CoreConstants.OrderNumberLength + 2)))
			{
				// If this number is longer than the order number length, the leading digits are the order number
				// and the remaining digits are the sequence number.

				if (orderNumberString.Length > CoreConstants.OrderNumberLength)
				{
					// The order part is parsed as long, matching the out value.
					var validOrderNumber = long.TryParse(orderNumberString.Substring(0, CoreConstants.OrderNumberLength), out long orderOrg);

					if (validOrderNumber)
					{
						orderNumber = orderOrg;
						found = true;
					}

					// A non-numeric sequence part leaves sequenceNumber at 0 but still reports
					// found when the order part parsed.
					var validSequenceNumber = int.TryParse(orderNumberString.Substring(CoreConstants.OrderNumberLength), out int sequenceOrg);

					if (validSequenceNumber)
					{
						sequenceNumber = sequenceOrg;
					}
				}
				else
				{
					var validOrderNumber = long.TryParse(orderNumberString, out long orderOrg);

					if (validOrderNumber)
					{
						orderNumber = orderOrg;
						found = true;
					}
				}
			}

			return found;
		}
	}
}
