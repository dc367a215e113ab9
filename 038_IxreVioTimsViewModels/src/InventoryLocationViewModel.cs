/*
 * Wraps one InventoryLocation row for a list, turning its location code and quantities into
 * display strings once, at construction. Quantities use the caller's decimal count, and list
 * price, on-order quantity and list cost are fixed empty strings. Sorting uses the base comparison
 * first, then puts the default location ahead, then orders by location code. SetCustomerPriceCost
 * is called later, once a price is known, to fill in the customer price text.
 */
namespace IxreVio.Tims.ViewModels
{
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.Tims.Models;

    using System;

    public class InventoryLocationViewModel : BaseViewModel, IInventoryLocationViewModel
    {
        public InventoryLocationViewModel(InventoryLocation inventoryLocation, decimal priceFactor, int decimalsInQuantity, bool canViewCost, bool isMultiSelectListPage)
        {
            // Runs before any property is set, so the multi-select mode is in place before the
            // row's values are filled.
            SetIsForMultiSelectList(isMultiSelectListPage);

            InventoryLocation = inventoryLocation;
            PriceFactor = priceFactor;
            DecimalsInQuantity = decimalsInQuantity;
            CanViewCost = canViewCost;

            IsQuantityControlled = InventoryLocation.IsQuantityControlled;
            Location = InventoryLocation.Location.NullTrim();
            // Produces "CODE - Description". For example, location " A1 " is trimmed to "A1", and
            // with description "Main" the result is "A1 - Main".
            FormattedLocationDescription = Location + " - " + InventoryLocation.Description;
            QuantityCommitted = InventoryLocation.QuantityCommitted.ToString(DecimalsInQuantity);
            FormattedQtyCommitted = $"Committed: {QuantityCommitted}";
            QuantityOnHand = InventoryLocation.QuantityOnHand.ToString(DecimalsInQuantity);
            FormattedQtyOnHand = $"On hand: {QuantityOnHand}";
            // QuantityOnOrder is always empty, so this text is always "On order: " with nothing
            // after it.
            FormattedQtyOnOrder = $"On order: {QuantityOnOrder}";
        }

        public string ListPrice => string.Empty;
        public string FormattedListPrice => string.Empty;
        public string QuantityOnOrder => string.Empty;

        #region Appease Interface
        public string FormattedListCost => string.Empty;
        #endregion

        #region Public Properties
        public bool CanViewCost { get; set; }
        public int DecimalsInQuantity { get; set; }
        public string FormattedCustomerPrice { get; set; }
        public string FormattedLocationDescription { get; set; }
        public string FormattedQtyCommitted { get; set; }
        public string FormattedQtyOnHand { get; set; }
        public string FormattedQtyOnOrder { get; set; }
        public bool HasBeenPriced { get; set; }
        public InventoryLocation InventoryLocation { get; }
        public bool IsDefaultLocation { get; set; }
        public bool IsQuantityControlled { get; set; }

        public string Location { get; set; }
        public decimal PriceFactor { get; }
        public string QuantityCommitted { get; set; }
        public string QuantityOnHand { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Base ties are broken by the default flag and then by location code. When the base
        /// returns zero, obj must be an InventoryLocationViewModel or the cast throws
        /// InvalidCastException.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var comparedValue = base.CompareTo(obj);
            if (comparedValue == 0)
            {
                var model = (InventoryLocationViewModel)obj;
                // Compares the other row's flag to this one, which reverses the usual order. If
                // this row is the default and the other is not, false.CompareTo(true) gives -1, so
                // this row sorts first.
                comparedValue = model.IsDefaultLocation.CompareTo(IsDefaultLocation);
                if (comparedValue == 0)
                {
                    comparedValue = string.Compare(Location, model.Location, StringComparison.CurrentCulture);
                }
            }
            return comparedValue;
        }

        /// <summary>
        /// Sets the priced flag and the "Customer price: $" text, formatting price with
        /// PriceFactor. Only HasBeenPriced is announced through RaisePropertyChanged.
        /// </summary>
        public void SetCustomerPriceCost(decimal price, decimal cost)
        {
            HasBeenPriced = true;
            FormattedCustomerPrice = $"Customer price: ${price.ToString(PriceFactor)}";
            RaisePropertyChanged(() => HasBeenPriced);
        }
        #endregion
    }
}
