using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Wraps one serial-tracked hardgood. Each serial counts as a single unit, so the quantity is
    /// fixed at "1" and cannot be edited. The direction is fixed as Return, and the serial number
    /// shown is PrimaryIdentifier.
    /// </summary>
    public class TrackingInfoViewModelHardgoodSerial : TrackingInfoViewModelBase
    {
        public TrackingInfoViewModelHardgoodSerial(TrackingInformation trackingInformation) :
            base(trackingInformation)
        {
        }

        public override bool CanEditQuantities => false;

        public override string DisplayString => $"Serial #: {SerialNumber}";

        public override string Quantity
        {
            // Each serial stands for exactly one item, and assignments are ignored.
            get { return "1"; }
            set { }
        }

        public string SerialNumber => PrimaryIdentifier;

        public override ShipOrReturn ShipOrReturn
        {
            // The direction is always Return, whatever is assigned.
            get { return MobileCore.Models.Enums.ShipOrReturn.Return; }
            set { }
        }

        public override TrackingInfoType TrackingInfoType => TrackingInfoType.HardgoodSerialNumber;

        public override string ToPlaceholderString()
        {
            // IsRequired comes from the base class and only adds "(required)" to the hint.
            if (IsRequired())
            {
                return "Serial number (required)";
            }
            else
            {
                return "Serial number";
            }
        }

        public override void Verify()
        {
            // A supplied VerifyAction decides validity. Without one, the entry is marked valid.
            if (VerifyAction != null)
            {
                VerifyAction(this);
            }
            else
            {
                ValidityState = TrackingInfoValidityState.IsValid;
            }
        }
    }
}
