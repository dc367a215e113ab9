/*
 * Stateless checks for cylinder field values: dates, tag IDs and volumes. Each validator returns
 * null when the input is acceptable, and otherwise a ValidationViolation carrying a catalog ID and
 * a message. Date checks parse through TryParseDate with the public format arrays at the bottom,
 * so changing an array changes what every validator using it accepts. ValidateNewTagId builds on
 * ValidateTagIdToSearch, which in turn calls ValidateTagIdLength and rewrites its message.
 */
using System;
using System.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using JetBrains.Annotations;

namespace IxreVio.MobileCore.Core.Validation.Cylinder
{
    public static class CylinderValidationEngine
    {
        public static bool IsShelfLifeDateNone(string shelfLifeDate)
        {
            // These three literal forms mean no shelf-life date. ValidateShelfLifeDate accepts
            // them even when a date is required.
            return shelfLifeDate == "12/31/9999" || shelfLifeDate == "12319999" || shelfLifeDate == "None";
        }

        [CanBeNull]
        public static ValidationViolation ValidateLotExpirationDate
            (
            string lotExpirationDate,
            out DateTime parsedDate
            )
        {
            // parsedDate stays default for the empty and zero forms skipped below.
            parsedDate = default(DateTime);
            ValidationViolation returnClass = null;
            // Empty, "0" and "00/00/0000" are accepted as no date and return no violation.
            if (lotExpirationDate != "0" &&
                lotExpirationDate != "00/00/0000" &&
                !string.IsNullOrEmpty(lotExpirationDate))
            {
                if (!lotExpirationDate.TryParseDate(LotExpirationDateFormats, out DateTime _))
                {
                    returnClass = new ValidationViolation
                    {
                    ViolationId = ValidationViolationIdCatalog.InvalidLotExpirationDate,
                    ViolationMessage = "Invalid date"
                    };
                }
                // A second parse fills the out value. On invalid input the caller gets the
                // violation plus whatever TryParseDate leaves in parsedDate.
                lotExpirationDate.TryParseDate(LotExpirationDateFormats, out parsedDate);
            }
            return returnClass;
        }

        [CanBeNull]
        public static
            ValidationViolation
            ValidateManufacturerDate(string manufacturerDate, bool isRequired)
        {
            ValidationViolation returnClass = null;
            if (string.IsNullOrEmpty(manufacturerDate))
            {
                // Empty input fails only when isRequired; otherwise a missing manufacturer date is
                // fine.
                if (isRequired)
                {
                    returnClass = new ValidationViolation
                        {
                        ViolationId = ValidationViolationIdCatalog.InvalidBlankDate,
                        ViolationMessage = "Non-blank date required"
                        };
                }
            }
            else
            {
                // The all-zero forms "00/0000" and "000000" pass without parsing. Anything else
                // must match a ManufacturerDateFormats entry.
                if (manufacturerDate != "00/0000" &&
                    manufacturerDate != "000000" &&
                    !manufacturerDate.TryParseDate(ManufacturerDateFormats, out DateTime _))
                {
                    returnClass = new ValidationViolation
                    {
                    ViolationId = ValidationViolationIdCatalog.InvalidManufacturerDate,
                    ViolationMessage = "Invalid date"
                    };
                }
            }
            return returnClass;
        }

        [CanBeNull]
        public static ValidationViolation ValidateNewTagId
            (
            string tagIdToEvaluate,
            string existingTagId,
            TagFormat tagFormat
            )
        {
            ValidationViolation returnClass = ValidateTagIdToSearch(tagIdToEvaluate, tagFormat);
            // The format checks run first, so a blank or too-long entry reports that problem. Only
            // a valid entry equal to the existing tag ID, ignoring case, reports TagIdOnFile.
            if (returnClass == null &&
                string.Equals
                (
                tagIdToEvaluate,
                existingTagId,
                StringComparison.CurrentCultureIgnoreCase
                )
            )
            {
                returnClass = new ValidationViolation
                {
                ViolationId = ValidationViolationIdCatalog.TagIdOnFile,
                ViolationMessage = "Tag ID already on file"
                };
            }
            return returnClass;
        }


        [CanBeNull]
        public static
            ValidationViolation
            ValidateRetestDate(string retestDate, bool isRequired, bool requireFutureDate)
        {
            ValidationViolation ret = null;
            if (string.IsNullOrEmpty(retestDate))
            {
                if (isRequired)
                {
                    ret = new ValidationViolation
                        {
                        ViolationId = ValidationViolationIdCatalog.InvalidBlankDate,
                        ViolationMessage = "Non-blank date required"
                        };
                }
            }
            else if (retestDate.Length < 3)
            {
                // Anything shorter than three characters is rejected before parsing; the shortest
                // format, "Myy", needs three digits.
                ret = new ValidationViolation
                {
                ViolationId = ValidationViolationIdCatalog.InvalidRetestDate,
                ViolationMessage = "Invalid date"
                };
            }
            else
            {
                if (!retestDate.TryParseDate(RetestDateFormats, out DateTime convertedValue))
                {
                    // Unparseable input and too-short input share the same ID and message.
                    ret = new ValidationViolation
                    {
                    ViolationId = ValidationViolationIdCatalog.InvalidRetestDate,
                    ViolationMessage = "Invalid date"
                    };
                }
                else if (requireFutureDate)
                {
                    // With requireFutureDate set, today itself fails; only a later date passes.
                    if (convertedValue.Date <= DateTime.Today.Date)
                    {
                        ret = new ValidationViolation
                        {
                        ViolationId = ValidationViolationIdCatalog.InvalidRetestDate,
                        ViolationMessage = "Future date required"
                        };
                    }
                }
            }
            return ret;
        }


        [CanBeNull]
        public static
            ValidationViolation
            ValidateShelfLifeDate(string shelfLifeDate, bool isRequired)
        {
            ValidationViolation returnClass = null;
            if (string.IsNullOrEmpty(shelfLifeDate) || IsShelfLifeDateNone(shelfLifeDate))
            {
                // Empty input fails only when required, and the none forms never fail. Example: an
                // empty string with isRequired gives InvalidBlankDate, while any none form with
                // isRequired gives null.
                if (isRequired && !IsShelfLifeDateNone(shelfLifeDate))
                {
                    returnClass = new ValidationViolation
                        {
                        ViolationId = ValidationViolationIdCatalog.InvalidBlankDate,
                        ViolationMessage =
                            "Non-zero value required. Enter 12/31/9999 if unknown or not applicable."
                        };
                }
            }
            else if (!shelfLifeDate.TryParseDate(ShelfLifeDateFormats, out DateTime convertedValue))
            {
                // At this point the input is non-empty and not a none form, so it must parse with
                // a ShelfLifeDateFormats entry.
                returnClass = new ValidationViolation
                {
                ViolationId = ValidationViolationIdCatalog.InvalidShelfLifeDate,
                ViolationMessage = "Invalid date"
                };
            }
            else if (convertedValue < DateTime.Today)
            {
                // Unlike the future check in ValidateRetestDate, a shelf-life date of today is
                // allowed; only earlier dates fail.
                returnClass = new ValidationViolation
                {
                ViolationId = ValidationViolationIdCatalog.DateMustBeGreaterThanToday,
                ViolationMessage = "Date must be greater than or equal to today"
                };
            }
            return returnClass;
        }


        /// <summary>
        /// Verifies the length of the tag ID based on the length from the passed in format.
        /// </summary>
        [PublicAPI]
        [CanBeNull]
        public static ValidationViolation ValidateTagIdLength(string tagId, TagFormat desiredTagFormat)
        {
            // Formats not listed in the switch keep this true, so any length is accepted for them.
            bool isTagIdLengthValid = true;
            string tagToValidate = tagId.Trim();
            int formatLength = 0;
            // Each left-justified and zero-filled pair shares a limit of 6, 12 or 24 characters,
            // measured after trimming. Example: "1234567" with SixDigitZeroFilled has length 7 > 6
            // and gives "exceeds the 6-character limit".
            switch (desiredTagFormat)
            {
                case TagFormat.SixDigitLeftJustified:
                case TagFormat.SixDigitZeroFilled:
                    formatLength = 6;
                    isTagIdLengthValid = tagToValidate.Length <= formatLength;
                    break;
                case TagFormat.TwelveDigitLeftJustified:
                case TagFormat.TwelveDigitZeroFilled:
                    formatLength = 12;
                    isTagIdLengthValid = tagToValidate.Length <= formatLength;
                    break;
                case TagFormat.TwentyFourDigitLeftJustified:
                case TagFormat.TwentyFourDigitZeroFilled:
                    formatLength = 24;
                    isTagIdLengthValid = tagToValidate.Length <= formatLength;
                    break;
            }
            if (isTagIdLengthValid)
            {
                return null;
            }
            // formatLength still holds the limit from the matched case, and the message reports
            // it.
            return new ValidationViolation
            {
            ViolationId = ValidationViolationIdCatalog.CylinderTagIdInvalidLength,
            ViolationMessage =
                $"Tag ID length exceeds the {formatLength}-character limit of the system"
            };
        }

        [CanBeNull]
        public static
            ValidationViolation
            ValidateTagIdToSearch(string tagIdToEvaluate, TagFormat tagFormat)
        {
            ValidationViolation returnClass = null;
            // This exact value is rejected before any other check, and the comparison uses the
            // untrimmed input.
            if (tagIdToEvaluate == "888888")
            {
                returnClass = new ValidationViolation
                {
                ViolationId = ValidationViolationIdCatalog.UnknownTagIdNotAllowed,
                ViolationMessage = "The tag ID value 888888 is not allowed"
                };
            }
            else if (string.IsNullOrEmpty(tagIdToEvaluate.NullTrim()))
            {
                returnClass = new ValidationViolation
                {
                ViolationId = ValidationViolationIdCatalog.InvalidBlankTagId,
                ViolationMessage = "Non-blank tag ID required"
                };
            }
            else
            {
                ValidationViolation tagIdLengthValidationViolation =
                    ValidateTagIdLength(tagIdToEvaluate, tagFormat);
                if (tagIdLengthValidationViolation != null)
                {
                    // The length violation's message is replaced by one ending in the lower-cased
                    // description of the tag format.
                    tagIdLengthValidationViolation.ViolationMessage =
                        "The entered tag ID needs to be less than " +
                        tagFormat.ToDescription().ToLower();
                    returnClass = tagIdLengthValidationViolation;
                }
            }
            return returnClass;
        }

        [CanBeNull]
        public static ValidationViolation ValidateVolume(string volumeToEvaluate)
        {
            ValidationViolation returnClass = null;
            // Check for empty string
            if (string.IsNullOrEmpty(volumeToEvaluate.NullTrim().RemoveNonDigits().NullTrim()))
            {
                // Blank means nothing is left after removing non-digits, so "abc" reports a blank
                // value rather than illegal characters, while "1a" passes this step and fails
                // parsing below.
                returnClass = new ValidationViolation
                {
                ViolationId = ValidationViolationIdCatalog.InvalidBlankVolume,
                ViolationMessage = "Non-blank value required"
                };
            }
                // Check for numeric 
            else if (decimal.TryParse(volumeToEvaluate,
                                      out decimal volumeToDecimal))
            {
                // decimal.TryParse runs on the raw input. Zero and negative values both use the
                // InvalidZeroVolume ID with different messages; for example "-5" yields "Negative
                // value is invalid".
                if (volumeToDecimal == decimal.Zero)
                {
                    returnClass = new ValidationViolation
                    {
                    ViolationId = ValidationViolationIdCatalog.InvalidZeroVolume,
                    ViolationMessage = "Non-zero value required"
                    };
                }
                else if (volumeToDecimal < decimal.Zero)
                {
                    returnClass = new ValidationViolation
                    {
                    ViolationId = ValidationViolationIdCatalog.InvalidZeroVolume,
                    ViolationMessage = "Negative value is invalid"
                    };
                }
            }
            else
            {
                // Reached when digits are present but the whole string is not a decimal, such as
                // "12x".
                returnClass = new ValidationViolation
                {
                ViolationId = ValidationViolationIdCatalog.InvalidIllegalCharactersForVolume,
                ViolationMessage = "Illegal characters for volume"
                };
            }
            return returnClass;
        }

        [CanBeNull]
        public static ValidationViolation ValidateVolumeLength(string volume, decimal decimalsInVolume)
        {
            // At most nine characters are allowed before the decimal point, or in the whole value
            // when there is no point.
            const int MAX_VOLUME_INTEGER_DECIMALS = 9;
            bool volumeCheck = true;
            string trimmedVolume = volume.NullTrim();
            // More than one point fails outright, which also keeps the Split below to exactly two
            // parts.
            if (trimmedVolume.Count(vol => vol == '.') > 1)
            {
                volumeCheck = false;
            }
            else if (trimmedVolume.Length > 0 &&
                     trimmedVolume.Contains("."))
            {
                // The integer and fraction parts are checked separately against their limits.
                // Example: "12.345" with decimalsInVolume 2 fails on the three-digit fraction, and
                // "1234567890.5" fails on the ten-character integer part.
                string[] volumeParts = trimmedVolume.Split('.');
                if (volumeParts[0].Length > MAX_VOLUME_INTEGER_DECIMALS)
                {
                    volumeCheck = false;
                }
                if (volumeParts[1].Length > decimalsInVolume)
                {
                    volumeCheck = false;
                }
            }
            else if (trimmedVolume.Length > MAX_VOLUME_INTEGER_DECIMALS)
            {
                // Without a point, "1234567890" (ten characters) fails here.
                volumeCheck = false;
            }

            if (volumeCheck)
            {
                return null;
            }
            return new ValidationViolation
            {
            ViolationId = ValidationViolationIdCatalog.InvalidVolumeLength,
            ViolationMessage = "Invalid volume length"
            };
        }

        /// <summary>
        /// Accepted formats for a date sent to a vendor; the list is the same as the lot expiration
        /// and shelf-life lists.
        /// </summary>
        public static string[] DateSentToVendorFormats =
        {
        "MMddyy",
        "MM/dd/yyyy",
        "MMddyyyy",
        "MM/dd/yy",
        "M/dd/yyyy",
        "MM/d/yyyy",
        "M/d/yyyy"
        };

        /// <summary>
        /// Lot expiration dates need a month, day and year, and ValidateLotExpirationDate fills its
        /// out value using these formats.
        /// </summary>
        public static string[] LotExpirationDateFormats =
        {
        "MMddyy",
        "MM/dd/yyyy",
        "MMddyyyy",
        "MM/dd/yy",
        "M/dd/yyyy",
        "MM/d/yyyy",
        "M/d/yyyy"
        };

        /// <summary>
        /// Manufacturer dates carry only a month and year, with or without a slash and with two- or
        /// four-digit years.
        /// </summary>
        public static string[] ManufacturerDateFormats =
        {
        "MMyyyy",
        "MM/yyyy",
        "MMyy",
        "MM/yy",
        "M/yyyy"
        };

        /// <summary>
        /// Retest dates accept month-year forms and full month-day-year forms, from the three-digit
        /// "Myy" up to "MMddyyyy".
        /// </summary>
        public static string[] RetestDateFormats =
        {
        "Myy",
        "MM/yy",
        "MM/yyyy",
        "M/yyyy",
        "MMddyy",
        "MM/dd/yyyy",
        "MMyy",
        "MMyyyy",
        "MMddyyyy",
        "MM/dd/yyyy",
        "M/d/yyyy",
        "M/dd/yyyy"
        };

        /// <summary>
        /// Shelf-life dates need a full month, day and year.
        /// </summary>
        public static string[] ShelfLifeDateFormats =
        {
        "MMddyy",
        "MM/dd/yyyy",
        "MMddyyyy",
        "MM/dd/yy",
        "M/dd/yyyy",
        "MM/d/yyyy",
        "M/d/yyyy"
        };
    }
}
