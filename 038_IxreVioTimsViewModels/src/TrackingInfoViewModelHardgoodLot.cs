/*
 * Wraps one lot-tracked hardgood entry. The quantity is kept as text and truncated to a whole
 * number when parseable. A configuration flag read at construction decides whether the
 * manufacturer lot (SecondaryIdentifier) is shown alongside the TIMS lot (PrimaryIdentifier) or
 * only the primary lot is shown. Long lot numbers are shortened for display, and the entry always
 * reports itself as a return.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight;

namespace IxreVio.Tims.ViewModels
{
    public class TrackingInfoViewModelHardgoodLot : TrackingInfoViewModelBase
    {
        private string mQuantity;
        private bool mUseMfgLotNumberTracking;
        /// <summary>
        /// Lot numbers longer than this many characters are cut for display and followed by "...".
        /// </summary>
        private const int MAX_LOT_DISPLAY_LENGTH = 10;

        public TrackingInfoViewModelHardgoodLot(TrackingInformation trackingInformation) :
            base(trackingInformation)
        {
            // A zero quantity becomes an empty field instead of "0". The value passes through the
            // Quantity setter, so its truncation rule applies here too.
            Quantity = trackingInformation.Quantity != 0 ? trackingInformation.Quantity.ToString() : string.Empty;
            // The flag is read only once, so a later configuration change does not affect an
            // existing entry.
            mUseMfgLotNumberTracking = StaticConfiguration.Order.UseMfgLotNumberTracking;
        }

        public override bool CanEditQuantities => true;

        public override string DisplayString
        {
            get
            {
                if (mUseMfgLotNumberTracking)
                {
                    // In manufacturer-lot mode, two lines are shown: SecondaryIdentifier as the
                    // MFG lot and PrimaryIdentifier as the TIMS lot.
                    return $"MFG Lot #:  {_TrimLotNumberToFit(SecondaryIdentifier)}\nTIMS Lot #: {_TrimLotNumberToFit(PrimaryIdentifier)}";
                }
                else
                {
                    return $"Lot #: {_TrimLotNumberToFit(PrimaryIdentifier)}";
                }
            }
        }

        public override string ExtendedDisplayString
        {
            get
            {
                if (mUseMfgLotNumberTracking)
                {
                    return $"MFG Lot #:  {_TrimLotNumberToFit(SecondaryIdentifier)}" +
                        $"   Qty: {Quantity}" +
                        $"\nTIMS Lot #: {_TrimLotNumberToFit(PrimaryIdentifier)}";
                }
                else
                {
                    // Outside manufacturer-lot mode, LotNumber resolves to PrimaryIdentifier, so
                    // this matches the lot shown in DisplayString.
                    return $"Lot #: {_TrimLotNumberToFit(LotNumber)}" +
                        $"   Qty: {Quantity}";
                }
            }
        }

        /// <summary>
        /// The lot number follows the same mode: SecondaryIdentifier with manufacturer-lot
        /// tracking, PrimaryIdentifier without it.
        /// </summary>
        public string LotNumber
        {
            get
            {
                if(mUseMfgLotNumberTracking)
                {
                    return SecondaryIdentifier;
                }
                else
                {
                    return PrimaryIdentifier;
                }
            }
        }

        public override string Quantity
        {
            get { return mQuantity; }
            set
            {
                bool parsed = decimal.TryParse(value, out var valueAsDecimal) &&
                    decimal.Truncate(valueAsDecimal) >= int.MinValue && decimal.Truncate(valueAsDecimal) <= int.MaxValue;
                // Numeric input is truncated toward zero to an integer, e.g. "3.9" becomes "3" and
                // "-2.5" becomes "-2". Unparseable or out-of-range text is kept as typed.
                Set(ref mQuantity, parsed ? ((int)valueAsDecimal).ToString() : value);
            }
        }

        public override decimal? QuantityAvailable { get; set; }

        public override ShipOrReturn ShipOrReturn
        {
            // The direction is fixed as Return, and assignments are ignored.
            get { return MobileCore.Models.Enums.ShipOrReturn.Return; }
            set { }
        }

        public override TrackingInfoType TrackingInfoType => TrackingInfoType.HardgoodLotNumber;

        public override string ToPlaceholderString()
        {
            // IsRequired comes from the base class and only changes the hint text.
            if (IsRequired())
            {
                return "Lot number (required)";
            }
            else
            {
                return "Lot number";
            }
        }

        public override void Verify()
        {
            if (VerifyAction != null)
            {
                VerifyAction(this);
            }
            else
            {
                ValidityState = TrackingInfoValidityState.IsValid;
            }
        }

        private string _TrimLotNumberToFit(string lotNumber)
        {
            var trimmedLot = lotNumber;

            // Null or blank input is returned unchanged. For example, "ABCDEFGHIJKL" (12
            // characters) becomes "ABCDEFGHIJ...", while a lot of exactly 10 characters is kept
            // whole.
            if (!string.IsNullOrWhiteSpace(lotNumber) && 
                lotNumber.Length > MAX_LOT_DISPLAY_LENGTH)
            {
                trimmedLot = lotNumber.Substring(0, MAX_LOT_DISPLAY_LENGTH) + "...";
            }
            else
            {
                trimmedLot = lotNumber;
            }

            return trimmedLot;
        }
    }
}
