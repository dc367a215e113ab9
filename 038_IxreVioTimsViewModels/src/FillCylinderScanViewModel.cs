/*
 * Tracks one cylinder scan as it moves through its match states and turns State and ErrorType into
 * display text. Each instance gets a new Guid as Id when it is constructed. Setting State raises
 * change notifications for every property that depends on it. Reaching Success also sets IsMatch.
 */
using System;

using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Extensions;

using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.ViewModels
{
    public class FillCylinderScanViewModel : CylinderViewModel, ICylinderScanViewModel
    {
        private FillCylinderScanErrorType mErrorType;
        private FillCylinderScanState mState;

        public FillCylinderScanViewModel(Cylinder cylinder)
            : base(cylinder)
        {
            Id = Guid.NewGuid();
        }

        public bool CanBeResolved
        {
            get
            {
                return State == FillCylinderScanState.Error;
            }
        }

        public Cylinder[] Cylinders { get; set; }

        public FillCylinderScanErrorType ErrorType
        {
            get
            {
                return mErrorType;
            }

            set
            {
                mErrorType = value;
                // The text is refreshed here without any notification. Bound views see it when
                // State is next set, because the State setter raises ErrorTypeToString. Set
                // ErrorType before moving State to Error.
                ErrorTypeToString = mErrorType.ToDescription();
            }
        }

        public string ErrorTypeToString { get; set; }

        public virtual string FormattedSupplierPart { get; set; }

        public Guid Id { get; set; }

        public int Index { get; set; }

        public bool IsMatch { get; set; }

        public bool IsMatchInProgress
        {
            get
            {
                return State == FillCylinderScanState.MatchInProgress;
            }
        }

        public RelayCommand<object> ListItemTappedCommand { get; set; }

        public string MatchInProgressText { get; set; }

        public FillCylinderScanState State
        {
            get
            {
                return mState;
            }

            set
            {
                // The "State" notification is raised only when the value actually changes. The
                // derived properties below are raised on every set, even when State is unchanged.
                Set(ref mState, value, false, "State");
                if (mState == FillCylinderScanState.Success)
                {
                    // Only Success sets IsMatch here, and moving to another state afterwards does
                    // not clear it.
                    IsMatch = true;
                }

                RaisePropertyChanged(() => IsMatchInProgress);
                RaisePropertyChanged(() => Status);
                RaisePropertyChanged(() => IsMatch);
                RaisePropertyChanged(() => ErrorTypeToString);
            }
        }

        public virtual string Status
        {
            get
            {
                var status = string.Empty;

                // For example, Error with a null ErrorTypeToString gives "", and MatchInProgress
                // with empty MatchInProgressText gives the default searching text. Any state not
                // listed gives an empty string.
                switch (State)
                {
                    case FillCylinderScanState.Error:
                        status = ErrorTypeToString ?? "";
                        break;
                    case FillCylinderScanState.MatchInProgress:
                        status = string.IsNullOrEmpty(MatchInProgressText)
                            ? "Searching for cylinder..."
                            : MatchInProgressText;
                        break;
                    case FillCylinderScanState.Success:
                        status = "Cylinder filled";
                        break;
                }

                return status;
            }
        }

        /// <summary>
        /// The base getter always returns an empty string and the setter discards its value.
        /// Subclasses can override both.
        /// </summary>
        public virtual string WarningMessage
        {
            get
            {
                return string.Empty;
            }

            set
            {
            }
        }

        public string WebServiceErrorMessage { get; set; }
    }
}
