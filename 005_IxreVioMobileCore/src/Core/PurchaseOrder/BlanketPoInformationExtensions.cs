/*
 * Decides whether a blanket purchase order is active from its optional start and expiration dates,
 * and builds the text shown when it is not. IsActive and GetInactiveMessage both rest on IsStarted
 * and IsNotExpired. NullTrimValues normalises the number and description in place.
 */
using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using JetBrains.Annotations;

namespace IxreVio.MobileCore.Core.PurchaseOrder
{
    public static class BlanketPoInformationExtensions
    {
        [NotNull]
        public static
            string
            GetInactiveMessage
            (
            [NotNull] this BlanketPoInformation blanketPoInformation,
            bool isForGasPo
            )
        {
            string gPoTypeInMessage = isForGasPo
                                          ? "gas "
                                          : string.Empty;
            // The start check runs first, so a PO that has not started and is also expired gets
            // the future-start message. An active PO yields an empty string.
            if (blanketPoInformation.IsStarted())
            {
                if (blanketPoInformation.IsNotExpired())
                {
                    return string.Empty;
                }
                return blanketPoInformation.PoNumber + " is an expired " +
                       gPoTypeInMessage + "purchase order number.";
            }
            return blanketPoInformation.PoNumber + " " + gPoTypeInMessage +
                   "purchase order number has a future start date.";
        }

        public static bool IsActive([NotNull] this BlanketPoInformation blanketPoInformation)
        {
            return blanketPoInformation.IsStarted() &&
                   blanketPoInformation.IsNotExpired();
        }

        public static bool IsNotExpired([NotNull] this BlanketPoInformation blanketPoInformation)
        {
            // No expiration date means it never expires; an expiration of today counts as expired,
            // since the test is strictly greater.
            return blanketPoInformation.ExpirationDate.HasValue == false ||
                   blanketPoInformation.ExpirationDate > DateTime.Today;
        }

        public static bool IsStarted([NotNull] this BlanketPoInformation blanketPoInformation)
        {
            // No start date counts as started, and a start of today is already started.
            return blanketPoInformation.StartDate.HasValue == false ||
                   blanketPoInformation.StartDate <= DateTime.Today;
        }

        public static
            void
            NullTrimValues([NotNull] this BlanketPoInformation blanketPoInformation)
        {
            blanketPoInformation.PoNumber = blanketPoInformation.PoNumber.NullTrim();
            blanketPoInformation.Description = blanketPoInformation.Description.NullTrim();
        }
    }
}
