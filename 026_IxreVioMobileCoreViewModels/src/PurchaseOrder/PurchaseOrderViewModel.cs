/*
 * Wraps one blanket purchase order record for display in a selectable list. It exposes the
 * record's number, description, dates and active state, and derives a text color and a date-range
 * string from them. The owning list page injects GetPreviousSelectedPurchaseOrderViewModel, so
 * that on selection a row can clear the highlight flags of the earlier selected row and set its
 * own. When the base comparison ties, sorting falls back to the order number.
 */
using System;
using IxreVio.MobileCore.Core.PurchaseOrder;
using IxreVio.MobileCore.Models;

namespace IxreVio.MobileCore.ViewModels.PurchaseOrder
{
    public class PurchaseOrderViewModel : BaseViewModel
    {
        #region Fields
        private bool mIsActiveAndSelected;

        private bool mIsNotActiveAndSelected;
        #endregion fields

        public PurchaseOrderViewModel(BlanketPoInformation blanketPoInformation)
        {
            // Values are normalized through NullTrimValues before any property below reads them.
            blanketPoInformation.NullTrimValues();
            BlanketPoInformation = blanketPoInformation;
        }

        #region Properties
        public BlanketPoInformation BlanketPoInformation { get; private set; }
        public string Description => BlanketPoInformation.Description;
        public DateTime? ExpirationDate => BlanketPoInformation.ExpirationDate;
        /// <summary>
        /// Must be assigned before HandleListItemSelected runs, because that method invokes it
        /// without a null check. PurchaseOrderListPageViewModel assigns it for every row it holds.
        /// </summary>
        public Func<PurchaseOrderViewModel> GetPreviousSelectedPurchaseOrderViewModel { get; set; }
        public bool IsActive => BlanketPoInformation.IsActive();

        public bool IsActiveAndSelected
        {
            get { return mIsActiveAndSelected; }
            set
            {
                Set(() => IsActiveAndSelected, ref mIsActiveAndSelected, value);
            }
        }

        public bool IsNotActiveAndSelected
        {
            get { return mIsNotActiveAndSelected; }
            set
            {
                Set(() => IsNotActiveAndSelected, ref mIsNotActiveAndSelected, value);
            }
        }

        public string PurchaseOrderNumber => BlanketPoInformation.PoNumber;
        public DateTime? StartDate => BlanketPoInformation.StartDate;

        /// <summary>
        /// Inactive orders render in gray and active ones in black.
        /// </summary>
        public string TextColor => IsActive ? "Black" : "Gray";

        public string ToDateRange
        {
            get
            {
                // Both dates give "<start> - <end>", only a start gives "<start> -", only an
                // expiration gives " <end>" with a leading space, and neither gives an empty
                // string. Each date uses the current culture's short date pattern.
                var range = string.Empty;
                if (StartDate != null)
                {
                    range += $"{StartDate.Value:d} -";
                }
                if (ExpirationDate != null)
                {
                    range += $" {ExpirationDate.Value:d}";
                }
                return range;
            }
        }

        #endregion

        #region Methods
        public override int CompareTo(object obj)
        {
            // The base comparison decides first. Only on a tie are the order numbers compared with
            // current-culture rules, and the cast throws InvalidCastException if obj is another
            // type.
            int result = base.CompareTo(obj);
            if (result == 0)
            {
                PurchaseOrderViewModel purchaseOrder = (PurchaseOrderViewModel) obj;
                result = string.Compare(PurchaseOrderNumber, purchaseOrder.PurchaseOrderNumber,
                    StringComparison.CurrentCulture);
            }
            return result;
        }

        /// <summary>
        /// Gets the in active message.
        /// </summary>
        /// <param name="isForGasPo">If set to <c>true</c> is for gas po.</param>
        /// <returns></returns>
        public string GetInactiveMessage(bool isForGasPo)
        {
            return BlanketPoInformation.GetInactiveMessage(isForGasPo);
        }

        public override void HandleListItemSelected()
        {
            // The base handler runs before the flags are computed, so the flags use IsSelected as
            // the base handler leaves it.
            base.HandleListItemSelected();
            var lastSelected = GetPreviousSelectedPurchaseOrderViewModel();
            // When the earlier row is this same row, its flags are cleared here and immediately
            // recomputed below.
            if (lastSelected != null)
            {
                lastSelected.IsActiveAndSelected = false;
                lastSelected.IsNotActiveAndSelected = false;
            }

            // Both flags are refreshed here so the matching row style is applied.
            IsActiveAndSelected = IsActive && IsSelected;
            IsNotActiveAndSelected = !IsActive && IsSelected;
        }

        /// <summary>
        /// Determines whether this instance is not expired.
        /// </summary>
        /// <returns><c>true</c> if this instance is not expired; otherwise, <c>false</c>.</returns>
        public bool IsNotExpired()
        {
            return BlanketPoInformation.IsNotExpired();
        }

        public bool IsStarted()
        {
            return BlanketPoInformation.IsStarted();
        }

        #endregion methods
    }
}
