/*
 * Wraps one cylinder tag entry in order tracking. The serialized BackingObject is turned from JSON
 * into an OrderLineGasSerialNumber, and that object drives deletion, the warning state, the volume
 * and the secondary text. ShipOrReturn is copied from the tracking information when the object is
 * built and can be changed afterwards.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;
using Newtonsoft.Json;

namespace IxreVio.Tims.ViewModels
{
    public class TrackingInfoViewModelCylinderSerial : TrackingInfoViewModelBase
    {
        private string mBackingObject;
        private ShipOrReturn mShipOrReturn;

        public TrackingInfoViewModelCylinderSerial(TrackingInformation trackingInformation) :
            base(trackingInformation)
        {
            mShipOrReturn = trackingInformation.ShipOrReturn;
        }

        public override string BackingObject
        {
            get => mBackingObject;
            set
            {
                // The raw text is stored even when it is null or empty, but GasSerialNumber is
                // then left as it was rather than cleared.
                mBackingObject = value;
                if (!string.IsNullOrEmpty(value))
                {
                    GasSerialNumber = JsonConvert.DeserializeObject<OrderLineGasSerialNumber>(value);
                }
            }
        }

        /// <summary>
        /// With no deserialized serial, the comparison of null with Unreleased is true, so the
        /// entry can be deleted.
        /// </summary>
        public override bool CanBeDeleted => GasSerialNumber?.StateType != ObjectStateType.Unreleased;

        public override bool CanEditQuantities => false;

        public override string DisplayString => $"Tag ID: {SerialNumber}";

        public OrderLineGasSerialNumber GasSerialNumber { get; private set; }

        /// <summary>
        /// An entry warns only when a deserialized serial requires acknowledgement.
        /// </summary>
        public override bool InWarningState => GasSerialNumber != null && GasSerialNumber.RequiresAcknowledgement;

        public override string SecondaryDisplayString
        {
            get
            {
                string returnString = string.Empty;

                // Returns show no secondary text. Otherwise the volume is formatted with the
                // serial's own decimal count, and the lot follows after three spaces only when it
                // is not blank.
                if (GasSerialNumber != null && mShipOrReturn != MobileCore.Models.Enums.ShipOrReturn.Return)
                {
                    returnString = $"Vol: {GasSerialNumber.Volume.ToStringUsingDecimalPlaces(GasSerialNumber.DecimalsInVolume)}";
                    if(!string.IsNullOrEmpty(GasSerialNumber.LotNumber.NullTrim()))
                    { 
                        returnString += $"   Lot: {GasSerialNumber.LotNumber.NullTrim()}";
                    }
                }

                return returnString.NullTrim();
            }
        }

        public string SerialNumber => PrimaryIdentifier;

        public override ShipOrReturn ShipOrReturn
        {
            get { return mShipOrReturn; }
            set { mShipOrReturn = value; }
        }

        public override TrackingInfoType TrackingInfoType => TrackingInfoType.CylinderSerial;

        /// <summary>
        /// Without a deserialized serial, the volume is zero.
        /// </summary>
        public override decimal Volume => GasSerialNumber?.Volume ?? 0m;

        public override string ToPlaceholderString() => "Enter tag ID";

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

        private bool _RequiresVolume()
        {
            return GasSerialNumber?.IsVolumeRequired ?? false;
        }
    }
}
