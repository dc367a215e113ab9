/*
 * Tracks one scanned barcode through matching, exposing its state, error and status text for a
 * list row. State drives the derived flags, and setting it raises change notifications for every
 * dependent property. ErrorType and MatchInProgressText therefore need to be set before State for
 * bound views to show them.
 */
using System;
using System.Collections.Generic;

using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class OrderLineScanViewModel : BaseViewModel
    {
        private OrderLineScanErrorType mErrorType;
        private OrderLineScanState mState;

        /// <summary>
        /// Each instance gets a new Id. Barcode and ScannedBarcode start equal but are separate
        /// settable properties.
        /// </summary>
        public OrderLineScanViewModel(string barcode)
        {
            Id = Guid.NewGuid();
            Barcode = barcode;
            ScannedBarcode = barcode;
        }

        public string Barcode { get; set; }
        public bool CanBeResolved => State != OrderLineScanState.Success;

        public OrderLineScanErrorType ErrorType
        {
            get => mErrorType;
            // Updates ErrorTypeToString but raises no notification itself; bound views refresh on
            // the next State assignment.
            set
            {
                mErrorType = value;
                ErrorTypeToString = mErrorType.ToDescription();
            }
        }

        public string ErrorTypeToString { get; set; }
        public Guid Id { get; set; }
        public int Index { get; set; }
        public bool IsMatch { get; set; }
        public bool IsMatchInProgress => State == OrderLineScanState.MatchInProgress;
        public GalaSoft.MvvmLight.Command.RelayCommand<object> ListItemTappedCommand { get; set; }
        public List<Inventory> MatchedItems { get; set; }
        public string MatchInProgressText { get; set; }
        public string ScannedBarcode { get; set; }

        public OrderLineScanState State
        {
            get => mState;
            set
            {
                // MvvmLight's Set raises a State change only when the value differs, but the
                // dependent notifications below are raised on every assignment. This setter only
                // ever sets IsMatch to true and never clears it.
                Set(ref mState, value);
                if (mState == OrderLineScanState.Success) {
                    IsMatch = true;
                }
                RaisePropertyChanged(() => IsMatchInProgress);
                RaisePropertyChanged(() => CanBeResolved);
                RaisePropertyChanged(() => Status);
                RaisePropertyChanged(() => IsMatch);
                RaisePropertyChanged(() => ErrorTypeToString);
            }
        }

        public string Status
        {
            get
            {
                var result = string.Empty;
                // Error shows the error description or an empty string, MatchInProgress shows
                // custom text or Searching..., Success shows Success, and any other state shows an
                // empty string.
                switch (State)
                {
                    case OrderLineScanState.Error:
                        result = ErrorTypeToString ?? "";
                        break;
                    case OrderLineScanState.MatchInProgress:
                        result = string.IsNullOrEmpty(MatchInProgressText) ? "Searching..." : MatchInProgressText;
                        break;
                    case OrderLineScanState.Success:
                        result = "Success";
                        break;
                }

                return result;
            }
        }

        public TrackingInformation TrackingInformation { get; set; }
        public ITrackingInfoViewModel TrackingInfoViewModel { get; set; }
        public string WarningMessage { get; set; }
    }
}
