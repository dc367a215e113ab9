/*
 * Represents one scanned barcode during a truck load or unload, together with the inventory it
 * resolves to. UpdateSearchResults stores the lookup results. Only when exactly one item comes
 * back does it pick that item as the match and create an inventory row with a loaded/unloaded
 * count of 1. Description, SupplierPart and FormattedQuantity return empty text until that match
 * or row exists. The State setter drives the status text and its change notifications, and
 * MergeExistingViewModel and DiscardBarcode raise or lower the row's count by one as scans are
 * combined or removed.
 */
namespace IxreVio.Tims.ViewModels
{
    using System;
    using System.Collections.Generic;
    using Tims.Models;
    using MobileCore.Models;
    using MobileCore.Models.Extensions;
    using MobileCore.Models.Enums;
    using MobileCore.ViewModels;
    using GalaSoft.MvvmLight.Command;

    public class TruckLoadUnloadBarcodeScanViewModel : BaseViewModel
    {
        private BarcodeScanErrorType mErrorType;
        private BarcodeScanStateType mState;

        /// <summary>
        /// Each scan gets a fresh Guid, and SearchResults starts as an empty list rather than null.
        /// </summary>
        public TruckLoadUnloadBarcodeScanViewModel(string barcode)
        {
            this.Id = Guid.NewGuid();
            this.Barcode = barcode;
            this.SearchResults = new List<Inventory>();
        }

        public string Barcode { get; set; }

        public bool CanBeResolved =>
            true;

        public string Description
        {
            get
            {
                if (this.HasSingleMatchResult() == false)
                {
                    return string.Empty;
                }

                return this.SearchMatchResult.Description;
            }
        }

        /// <summary>
        /// The setter caches the description in ErrorTypeToString; assigning ErrorTypeToString
        /// directly would leave it out of step with ErrorType.
        /// </summary>
        public BarcodeScanErrorType ErrorType
        {
            get
            {
                return this.mErrorType;
            }

            set
            {
                this.mErrorType = value;
                this.ErrorTypeToString = this.mErrorType.ToDescription();
            }
        }

        public string ErrorTypeToString { get; set; }

        public string FormattedQuantity
        {
            get
            {
                if (this.InventoryItemViewModel == null)
                {
                    return string.Empty;
                }

                // The count is shown with no decimal places, for example "Qty: 3".
                return "Qty: " + this.InventoryItemViewModel.GetQuantityLoadedUnloaded().ToStringUsingDecimalPlaces(0);
            }
        }

        public Guid Id { get; set; }

        public int Index { get; set; }

        public ITruckInventoryViewModel InventoryItemViewModel { get; set; }

        public bool IsMatch { get; set; }

        public bool IsMatchInProgress =>
            this.State == BarcodeScanStateType.InProgress;

        public Inventory Item =>
            this.SearchMatchResult;

        public RelayCommand<object> ListItemTappedCommand { get; set; }

        public string MatchInProgressText { get; set; }

        public string MatchType =>
            string.Empty;

        public string Quantity =>
            string.Empty;

        public Inventory SearchMatchResult { get; set; }

        public InventoryMatchType SearchMatchType =>
            InventoryMatchType.SupplierPart;

        public List<Inventory> SearchResults { get; set; }

        /// <summary>
        /// Pending returns right after Set's own notification, so the dependent properties are not
        /// refreshed. Success marks a match and resets the error to None, which also replaces the
        /// error text. Other states only raise notifications, and IsMatch is not set back to false
        /// anywhere here.
        /// </summary>
        public virtual BarcodeScanStateType State
        {
            get
            {
                return this.mState;
            }

            set
            {
                this.Set(ref this.mState, value);

                if (this.mState == BarcodeScanStateType.Pending)
                {
                    return;
                }

                if (this.mState == BarcodeScanStateType.Success)
                {
                    this.IsMatch = true;
                    this.ErrorType = BarcodeScanErrorType.None;
                }

                this.RaisePropertyChanged(() => this.IsMatchInProgress);
                this.RaisePropertyChanged(() => this.Status);
                this.RaisePropertyChanged(() => this.IsMatch);
                this.RaisePropertyChanged(() => this.ErrorTypeToString);
            }
        }

        /// <summary>
        /// InProgress shows the custom text, or a default message when that text is null or empty;
        /// Error shows the error description; every other state shows nothing.
        /// </summary>
        public virtual string Status
        {
            get
            {
                var status = string.Empty;

                switch (this.State)
                {
                    case BarcodeScanStateType.InProgress:
                        status = string.IsNullOrEmpty(this.MatchInProgressText) ? "Searching for barcode..." : this.MatchInProgressText;
                        break;

                    case BarcodeScanStateType.Error:
                        status = this.ErrorTypeToString ?? "";
                        break;
                }

                return status;
            }
        }

        public string SupplierPart
        {
            get
            {
                if (this.HasSingleMatchResult() == false)
                {
                    return string.Empty;
                }

                return DataFormatter.FormatSupplierPart(this.Item.Supplier, this.Item.Part);
            }
        }

        public MobileCore.Models.Enums.TruckLoadItemType TruckLoadItemType { get; set; }

        public string WebServiceErrorMessage { get; set; }

        /// <summary>
        /// A null argument does nothing. Otherwise the entry is removed and the row's count drops
        /// by one, for example from 3 to 2; InventoryItemViewModel must already exist.
        /// </summary>
        public void DiscardBarcode(ITruckInventoryTrackingInformationViewModel inventoryItemTrackingInformationViewModel)
        {
            if (inventoryItemTrackingInformationViewModel != null)
            {
                this.InventoryItemViewModel.TrackingInformationViewModels.Remove(inventoryItemTrackingInformationViewModel);
                var currentCount = this.InventoryItemViewModel.GetQuantityLoadedUnloaded();
                currentCount--;
                this.InventoryItemViewModel.SetQuantityLoadedUnloaded(currentCount);
            }
        }

        public bool HasSingleMatchResult()
        {
            return this.SearchMatchResult != null;
        }

        /// <summary>
        /// The other scan's tracking entries go in front of this row's own entries. The count rises
        /// by exactly one, whatever the other row's count: 2 merged with a scan of 1 gives 3. Both
        /// scans need an InventoryItemViewModel.
        /// </summary>
        public void MergeExistingViewModel(TruckLoadUnloadBarcodeScanViewModel viewModel)
        {
            if (viewModel.InventoryItemViewModel.TrackingInformationViewModels != null)
            {
                if (this.InventoryItemViewModel.TrackingInformationViewModels == null)
                {
                    this.InventoryItemViewModel.TrackingInformationViewModels = new List<ITruckInventoryTrackingInformationViewModel>();
                }

                this.InventoryItemViewModel.TrackingInformationViewModels.InsertRange(0, viewModel.InventoryItemViewModel.TrackingInformationViewModels);
            }

            var quantityLoadedUnloaded = this.InventoryItemViewModel.GetQuantityLoadedUnloaded();
            quantityLoadedUnloaded++;
            this.InventoryItemViewModel.SetQuantityLoadedUnloaded(quantityLoadedUnloaded);
        }

        /// <summary>
        /// The results always replace SearchResults, but zero or several results leave the match
        /// and the row untouched, so the scan stays unresolved; results must not be null.
        /// </summary>
        public void UpdateSearchResults(List<Inventory> results)
        {
            this.SearchResults = results;

            if (results.Count == 1)
            {
                this.SearchMatchResult = results[0];
                this.InventoryItemViewModel = TruckInventoryViewModelFactory.CreateInventoryItemViewModel(this.SearchMatchResult);
                this.InventoryItemViewModel.SetQuantityLoadedUnloaded(1);
            }
        }
    }
}
