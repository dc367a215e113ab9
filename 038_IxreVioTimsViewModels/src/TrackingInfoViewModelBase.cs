/*
 * Shared base for one tracking entry row: it holds primary and secondary identifiers, an editable
 * quantity and a validity state, and subclasses supply display text, type and verification. When
 * the validity state changes to valid, it rebuilds TrackingInformation from the current fields and
 * notifies the view. Every assignment of the valid state records the quantity that RevertQuantity
 * later restores. Deletion goes through DeleteCommand, which is gated by ActionLockCoordinator and
 * calls the DeleteAction the owner assigns.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using GalaSoft.MvvmLight;
using System;

namespace IxreVio.Tims.ViewModels
{
    public abstract class TrackingInfoViewModelBase : ViewModelBase, ITrackingInfoViewModel
    {
        /// <summary>
        /// Static, so all instances share one settings dependency.
        /// </summary>
        private static readonly LazyDependency<ILocalSettings> mLocalSettings =
            new LazyDependency<ILocalSettings>();

        #region Private Properties

        private TimsRelayCommand mDeleteCommand;
        private string mPrimaryIdentifier;
        private string mQuantity;
        private TrackingInfoValidityState mValidityState;
        /// <summary>
        /// Holds the quantity last seen while the state was valid; RevertQuantity restores it.
        /// </summary>
        private string mValidatedQuantity;

        #endregion Private Properties

        #region Constructors

        protected TrackingInfoViewModelBase(TrackingInformation trackingInformation)
        {
            // Each instance gets a fresh key, so two rows built from identical tracking data still
            // differ.
            UniqueKey = Guid.NewGuid();
            // Only the identifiers are copied, and this constructor does not assign
            // TrackingInformation.
            PrimaryIdentifier = trackingInformation.PrimaryIdentifier;
            SecondaryIdentifier = trackingInformation.SecondaryIdentifier;
        }

        #endregion Constructors

        #region Abstract Properties

        public abstract bool CanEditQuantities { get; }
        public abstract string DisplayString { get; }
        public abstract TrackingInfoType TrackingInfoType { get; }

        #endregion Abstract Properties

        #region Virtual Properties

        /// <summary>
        /// The concrete type of this object that represents the underlying data source.
        /// </summary>
        public virtual string BackingObject { get; set; }

        public virtual bool CanBeDeleted => true;

        public Action<ITrackingInfoViewModel> DeleteAction { get; set; }

        /// <summary>
        /// The command is created on first read and then reused.
        /// </summary>
        public TimsRelayCommand DeleteCommand
            => mDeleteCommand ?? (mDeleteCommand = new TimsRelayCommand(() =>
                {
                    // The lock key is built from type and member names rather than from the
                    // instance, so every row checks the same key. Delete and the delayed unlock
                    // run only when the coordinator allows the action.
                    if (ActionLockCoordinator.CanActionExecute($"{nameof(TrackingInfoViewModelBase)}\\{nameof(DeleteCommand)}"))
                    {
                        Delete();
                        ActionLockCoordinator.UnlockActionWithDelay($"{nameof(TrackingInfoViewModelBase)}\\{nameof(DeleteCommand)}");
                    }
                }
            ));

        /// <summary>
        /// When implemented, provides the base format for <see cref="DisplayString"/>. This is for a more verbose or non-standard format for a specific tracking info type. By default, <see cref="DisplayString"/>
        /// will be returned if not overridden.
        /// </summary>
        public virtual string ExtendedDisplayString => DisplayString;

        public virtual bool InWarningState => false;

        public string PrimaryIdentifier
        {
            get => mPrimaryIdentifier;
            set => Set(ref mPrimaryIdentifier, value);
        }

        public virtual string Quantity
        {
            get => mQuantity;
            set
            {
                // Stores the NullTrim result and notifies on every set, even when the value is
                // unchanged.
                mQuantity = value.NullTrim();
                RaisePropertyChanged(() => Quantity);
            }
        }

        public virtual decimal? QuantityAvailable
        {
            // In this class there is no available quantity: reads give null and assignments are
            // dropped unless a subclass overrides the property.
            get => null;
            set { }
        }

        public virtual string SecondaryDisplayString => string.Empty;

        public string SecondaryIdentifier { get; set; }

        public virtual ShipOrReturn ShipOrReturn { get; set; }

        public TrackingInformation TrackingInformation { get; set; }

        public Guid UniqueKey { get; private set; }

        public TrackingInfoValidationLevel ValidationLevel { get; set; }

        public TrackingInfoValidityState ValidityState
        {
            get => mValidityState;
            set
            {
                // Notifications and the rebuild run only on an actual change, so setting the same
                // state twice does not recreate TrackingInformation.
                if (mValidityState != value)
                {
                    mValidityState = value;
                    RaisePropertyChanged(() => ValidityState);
                    if (mValidityState == TrackingInfoValidityState.IsValid)
                    {
                        RaisePropertyChanged(() => DisplayString);
                        RaisePropertyChanged(() => Quantity);

                        // A quantity that does not parse, such as "abc", is recorded as 0 rather
                        // than failing.
                        if (!decimal.TryParse(Quantity, out var quantity))
                        {
                            quantity = decimal.Zero;
                        }

                        // A new object replaces any previous one and takes the current
                        // identifiers, direction and available quantity.
                        TrackingInformation = new TrackingInformation
                        {
                            PrimaryIdentifier = PrimaryIdentifier,
                            SecondaryIdentifier = SecondaryIdentifier,
                            Quantity = quantity,
                            ShipOrReturn = ShipOrReturn,
                            QuantityAvailable = QuantityAvailable
                        };
                    }
                }

                // This check sits outside the change check, so every assignment of IsValid,
                // repeated or not, captures the current quantity for RevertQuantity.
                if (mValidityState == TrackingInfoValidityState.IsValid)
                {
                    mValidatedQuantity = Quantity.NullTrim();
                }
            }
        }

        public Action<ITrackingInfoViewModel> VerifyAction { get; set; }

        public virtual decimal Volume => decimal.Zero;

        #endregion Virtual Properties

        #region Protected Properties

        protected static ILocalSettings LocalSettings => mLocalSettings.Value;

        #endregion Protected Properties

        #region Public Methods

        public void Delete() => DeleteAction?.Invoke(this);

        /// <summary>
        /// Both levels that demand collection count as required, whether verified or not, and any
        /// other level returns false.
        /// </summary>
        public virtual bool IsRequired() => ValidationLevel == TrackingInfoValidationLevel.CollectionRequiredAndVerified ||
                                            ValidationLevel == TrackingInfoValidationLevel.CollectionRequiredButNotVerified;

        public void RevertQuantity()
        {
            // Goes through the Quantity setter, so the restored value passes through NullTrim
            // again and the view is notified.
            Quantity = mValidatedQuantity.NullTrim();
        }

        public virtual string ToSecondaryPlaceholderString() => string.Empty;

        #endregion Public Methods

        #region Abstract Methods

        public abstract string ToPlaceholderString();

        public abstract void Verify();

        #endregion Abstract Methods
    }
}
