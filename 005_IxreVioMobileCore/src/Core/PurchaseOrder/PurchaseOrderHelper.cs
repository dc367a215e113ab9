/*
 * Holds a set of blanket purchase orders split into a gas pool and a non-gas pool, plus a fallback
 * PO number. The constructor trims and partitions the input once. GetDefaultPoNumber picks an
 * active PO from the chosen pool, GetInvalidPurchaseOrderDialog builds a dialog for an unknown or
 * inactive number, and GetPoWarningImageOpacity decides whether a warning image is shown. Entries
 * of type Both belong to both pools, so each lookup only needs the isGasPo flag to pick its array.
 */
using System;
using System.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using JetBrains.Annotations;

namespace IxreVio.MobileCore.Core.PurchaseOrder
{
    public class PurchaseOrderHelper
    {
        private readonly string mBlanketPoNumber;
        /// <summary>
        /// Both pools start as empty arrays so lookups work without null checks when the
        /// constructor receives null or no entries.
        /// </summary>
        private readonly BlanketPoInformation[] mGasBlanketPos = new BlanketPoInformation[0];
        private readonly BlanketPoInformation[] mNonGasBlanketPos = new BlanketPoInformation[0];

        public PurchaseOrderHelper(BlanketPoInformation[] blanketPos, string blanketPoNumber)
        {
            if (blanketPos != null &&
                blanketPos.Any())
            {
                foreach (var blanketPo in blanketPos)
                {
                    // Trimming changes the caller's BlanketPoInformation objects themselves, since
                    // the arrays built below hold the same references. Later case-insensitive
                    // comparisons rely on these trimmed numbers.
                    blanketPo.NullTrimValues();
                }
                // Both appears in the non-gas filter and the gas filter, so one PO of that type
                // lands in both arrays. Input order is kept in each.
                mNonGasBlanketPos =
                    blanketPos
                        .Where
                        (
                            blanketPo =>
                            blanketPo.PurchaseOrderType == PurchaseOrderType.Hardgood ||
                            blanketPo.PurchaseOrderType == PurchaseOrderType.Both
                        )
                        .ToArray();
                mGasBlanketPos =
                    blanketPos
                        .Where
                        (
                            blanketPo =>
                            blanketPo.PurchaseOrderType == PurchaseOrderType.Gas ||
                            blanketPo.PurchaseOrderType == PurchaseOrderType.Both
                        )
                        .ToArray();
            }
            // This is the fallback returned by GetDefaultPoNumber, and GetPoWarningImageOpacity
            // excludes it from the warning check.
            mBlanketPoNumber = blanketPoNumber.NullTrim();
        }

        public string BlanketPoNumber => mBlanketPoNumber;

        public BlanketPoInformation[] GasBlanketPos => mGasBlanketPos;
        public BlanketPoInformation[] NonGasBlanketPos => mNonGasBlanketPos;

        [System.Diagnostics.CodeAnalysis.SuppressMessage
            (
            "MobileCore",
            "CC0047:Remove unused local variable",
            Justification = "ReSharper wrongly thinks purchaseOrderType is unused but it is used"
            )]
        public string GetDefaultPoNumber(bool isGasPo)
        {
            BlanketPoInformation[] blanketPoInformations = isGasPo
                                                               ? GasBlanketPos
                                                               : NonGasBlanketPos;
            // The first pass looks for an active PO of the exact type (Gas or Hardgood) in array
            // order. Example: a gas pool holding an expired Gas PO G1 and an active Both PO B1
            // finds nothing here, then returns B1 from the second pass.
            BlanketPoInformation activePoNumber = isGasPo
                                                      ? blanketPoInformations.FirstOrDefault
                                                            (
                                                            blanketPoInformation =>
                                                            blanketPoInformation.PurchaseOrderType ==
                                                            PurchaseOrderType.Gas &&
                                                            blanketPoInformation.IsActive()
                                                            )
                                                      : blanketPoInformations.FirstOrDefault
                                                            (
                                                            blanketPoInformation =>
                                                            blanketPoInformation.PurchaseOrderType ==
                                                            PurchaseOrderType.Hardgood &&
                                                            blanketPoInformation.IsActive()
                                                            );
            if (activePoNumber == null)
            {
                // Only when no exact-type PO is active does an active Both PO qualify.
                activePoNumber = blanketPoInformations.FirstOrDefault
                    (
                    blanketPoInformation =>
                    blanketPoInformation.PurchaseOrderType == PurchaseOrderType.Both &&
                    blanketPoInformation.IsActive()
                    );
            }
            // With no active candidate at all, the constructor's trimmed blanket number is the
            // default.
            return activePoNumber == null
                       ? mBlanketPoNumber
                       : activePoNumber.PoNumber;
        }

        public DialogMessage GetInvalidPurchaseOrderDialog
            (
            string purchaseOrder,
            [CanBeNull] Action acceptAction,
            bool isGasPo
            )
        {
            string possibleGasInMessage = isGasPo
                                              ? "Gas "
                                              : string.Empty;
            string possibleGpoInMessage = isGasPo
                                              ? "gas "
                                              : string.Empty;
            // The entered number is matched case-insensitively against the chosen pool, whether or
            // not the match is active.
            BlanketPoInformation blanketPoInformation =
                (isGasPo
                     ? GasBlanketPos
                     : NonGasBlanketPos).FirstOrDefault
                    (
                    blanketPo =>
                    string.Equals
                        (
                        purchaseOrder,
                        blanketPo.PoNumber,
                        StringComparison.CurrentCultureIgnoreCase
                        )
                    );

            // No match gives an "Unknown" title. A match gives an "Inactive" title with
            // GetInactiveMessage text, which is empty if that PO is in fact active. acceptAction
            // is passed through and may be null.
            return new DialogMessage
            {
                Title = blanketPoInformation == null
                            ? "Unknown " + possibleGasInMessage + "P/O Number"
                            : "Inactive " + possibleGasInMessage + "P/O Number",
                Message = blanketPoInformation == null
                              ? purchaseOrder + " is not a known " + possibleGpoInMessage +
                                "purchase order number."
                              : blanketPoInformation.GetInactiveMessage(isGasPo),
                ButtonAcceptText = "OK",
                AcceptAction = acceptAction
            };
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage
            (
            "MobileCore",
            "CC0047:Remove unused local variable",
            Justification = "ReSharper wrongly thinks 'by' is unused but it is used"
            )]
        public double GetPoWarningImageOpacity
            (
            string enteredPo,
            [NotNull] Func<bool> intialPoWarningRequiredValidator,
            bool isGasPo
            )
        {
            BlanketPoInformation[] blanketPoInformations = isGasPo
                                                               ? GasBlanketPos
                                                               : NonGasBlanketPos;
            // The validator is called first and gates everything else. The image is fully shown
            // (1) only for a non-empty entry that differs, ignoring case, from the default blanket
            // number and matches no active PO in the pool; otherwise it is hidden (0). Example:
            // default "ABC" and entry "abc" give 0 whatever the pool holds.
            if (intialPoWarningRequiredValidator() &&
                string.IsNullOrEmpty(enteredPo) == false &&
                string.Equals
                    (
                    mBlanketPoNumber,
                    enteredPo,
                    StringComparison.CurrentCultureIgnoreCase
                    ) == false &&
                blanketPoInformations.Any
                    (
                    blanketPo =>
                    string.Equals
                        (
                        blanketPo.PoNumber,
                        enteredPo,
                        StringComparison.CurrentCultureIgnoreCase
                        ) &&
                    blanketPo.IsActive()
                    ) ==
                false)
            {
                return 1;
            }
            return 0;
        }
    }
}
