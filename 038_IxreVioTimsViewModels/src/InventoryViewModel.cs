/*
 * Builds a list row for one inventory item, copying its identifiers, tracking flags, price factor
 * and units of measure into display properties at construction. Upper-cased copies of the
 * manufacturer and supplier part numbers are kept beside the trimmed originals. The first stored
 * location, if there is one, supplies the tag, quantity-control and location values. Sorting falls
 * back to the supplier part when the base comparison ties. SaveLocations picks one location record
 * for this item from a list it is given.
 */
namespace IxreVio.Tims.ViewModels
{
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.Tims.Models;

    using GalaSoft.MvvmLight.Command;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Row view model for an inventory item. Customer price and list cost members are fixed empty
    /// values, and IsAssembly and IsBulkRental are always false.
    /// </summary>
    public class InventoryViewModel : BaseViewModel, IInventoryViewModel
    {
        public InventoryViewModel(Inventory item, bool canViewCost)
        {
            Item = item;
            CanViewCost = canViewCost;
            // Price visibility is always switched on; only cost visibility comes from the
            // argument.
            CanViewPrice = true;

            FormattedItemType = Item.ItemType.ToDescription();
            FullDescription = Item.FullDescription();
            Identity = Item.InventoryItemId;
            IsLotNumberTracked = Item.IsLotTracked;
            IsSerialTracked = Item.IsSerialNumberRequired;
            ItemType = (int)Item.ItemType;
            ManufacturersPartNumber = Item.ManufacturerPartNumber.NullTrim();
            // The upper-cased copy is made from the already trimmed value.
            ManufacturersPartNumberUpper = ManufacturersPartNumber.ToUpper();
            PartNumber = Item.Part.NullTrim();
            PriceFactor = (decimal)Item.PriceFactor;
            Supplier = Item.Supplier;
            SupplierPart = Item.SupplierPart();
            SupplierPartUpper = SupplierPart.ToUpper();
            UnitsOfMeasure = Item.UnitsOfMeasure;

            // FormattedListCost is always empty, so this text is always "Cost: ".
            FormattedListCostWithPrompt = "Cost: " + FormattedListCost;

            // A null, empty or whitespace part number gives an empty string. Otherwise the value
            // is upper-cased, so "ab-12" gives "Mfg: AB-12".
            FormattedManufacturersPartNumber = string.IsNullOrEmpty(ManufacturersPartNumber) || string.IsNullOrWhiteSpace(ManufacturersPartNumber)
                ? string.Empty
                : $"Mfg: {ManufacturersPartNumber.ToUpper().Trim()}";

            // Must run after Item is assigned, because it reads every unit of measure from Item.
            _SetFormattedUnitOfMeasures();

            // HasData guards First(), which would throw on an empty sequence. With no locations,
            // IsTagIdRequired and IsQuantityControlled stay false and Location stays null.
            if (item.Locations.HasData())
            {
                var firstLocation = item.Locations.First();

                IsTagIdRequired = firstLocation.IsTagIdRequired;
                IsQuantityControlled = firstLocation.IsQuantityControlled;
                Location = firstLocation.Location.NullTrim();
            }
        }

        public string AvailableQuantity => string.Empty;
        public decimal ListPrice => Item.ListPrice.GetValueOrDefault();

        public string HistoryQuantity => string.Empty;

        public string FormattedCustomerPrice => string.Empty;
        public string FormattedListCost => string.Empty;
        /// <summary>
        /// PriceFactor is truncated to an int and passed as the decimal-place count, so a factor of
        /// 2.9 is passed as 2.
        /// </summary>
        public string FormattedListPrice => ListPrice.ToDollarStringUsingDecimalPlaces((int)PriceFactor);
        public string FormattedListPriceWithPrompt => "List price: " + FormattedListPrice;

        public bool IsAssembly => false;
        public bool IsBulkRental => false;
        public DateTime? OrderDate { get; set; }
        /// <summary>
        /// Uses the current culture's short date pattern; a null OrderDate shows "No date".
        /// </summary>
        public string OrderDateToString => (OrderDate == null) ? "No date" : OrderDate.Value.ToString("d");

        #region Public Properties

        public bool CanViewCost { get; set; }
        public bool CanViewPrice { get; set; }
        public int CylindersReturned { get; set; }
        public int CylindersShipped { get; set; }
        public string FormattedItemType { get; set; }
        public string FormattedListCostWithPrompt { get; set; }
        public string FormattedManufacturersPartNumber { get; set; }
        public string FormattedPrimaryUnitOfMeasureWithDash { get; set; }
        public string FormattedSecondaryUnitOfMeasureWithDash { get; set; }
        public string FormattedTertiaryUnitOfMeasureWithDash { get; set; }
        public string FormattedUoms { get; set; }
        public string FullDescription { get; set; }
        public bool HasBeenCustomerPriced { get; set; }
        public Guid Identity { get; set; }
        public bool IsCustomerPriced { get; set; }
        public bool IsHistoryItem { get; set; }
        public bool IsLotNumberTracked { get; set; }
        public bool IsQuantityControlled { get; set; }
        public bool IsSerialTracked { get; set; }
        public bool IsTagIdRequired { get; set; }
        public Inventory Item { get; set; }
        public int ItemType { get; set; }
        public RelayCommand<object> ListItemTappedCommand { get; set; }
        public string Location { get; set; }
        public string ManufacturersPartNumber { get; set; }
        public string ManufacturersPartNumberUpper { get; set; }
        public string PartNumber { get; set; }
        public decimal PriceFactor { get; set; }
        public string PrimaryUnitOfMeasureName { get; set; }
        public string Supplier { get; set; }
        public string SupplierPart { get; set; }
        public string SupplierPartUpper { get; set; }
        public UnitOfMeasure[] UnitsOfMeasure { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// When the base comparison ties, rows are ordered by SupplierPart in the current culture.
        /// In that case obj must be an InventoryViewModel or the cast throws.
        /// </summary>
        public override int CompareTo(object obj)
        {
            int comparedValue = base.CompareTo(obj);
            if (comparedValue == 0)
            {
                InventoryViewModel model = (InventoryViewModel)obj;
                comparedValue = string.Compare(SupplierPart, model.SupplierPart, StringComparison.CurrentCulture);
            }

            return comparedValue;
        }

        /// <summary>
        /// Keeps only the locations whose Supplier and Part match this item and prefers the one
        /// whose Location matches desiredLocation. If none matches, it takes the lowest Location in
        /// sort order.
        /// </summary>
        public void SaveLocations(List<InventoryLocation> locations, string desiredLocation)
        {
            Action<Inventory, InventoryLocation> getInventoryLocationDetails = (item, location) => { };
            var locationsForInventoryItem = locations.Where(loc => loc.Supplier.Matches(Supplier) && loc.Part.Matches(PartNumber)).ToList();
            var location = locationsForInventoryItem.FirstOrDefault(loc => loc.Location.Matches(desiredLocation));

            if (location == null)
            {
                // If no location in the list belongs to this item, First() throws
                // InvalidOperationException.
                location = locationsForInventoryItem.OrderBy(loc => loc.Location).First();
            }

            getInventoryLocationDetails(Item, location);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Reads unit indices 0, 1 and 2 from Item, builds "Name - count" strings for them and
        /// joins those strings into FormattedUoms.
        /// </summary>
        private void _SetFormattedUnitOfMeasures()
        {
            var firstUom = Item.GetUnitOfMeasure(0);
            PrimaryUnitOfMeasureName = firstUom.Name;

            for (int uom = 0; uom < 3; uom++)
            {
                string uomStr = string.Empty;
                UnitOfMeasure uomToUse = Item.GetUnitOfMeasure(uom);

                // A unit with a blank name leaves its string empty, so the join below leaves it
                // out.
                if (!string.IsNullOrEmpty(uomToUse.Name.NullTrim()))
                {
                    uomStr = uomToUse.Name + " - " + Item.GetUnitOfMeasureCountString(uom);
                }

                // Index 0 is stored as "primary", 1 as "secondary", and 2 falls to the else branch
                // as "tertiary". FormattedUoms is therefore built in order 0, 1, 2.
                if (uom == 0)
                {
                    FormattedPrimaryUnitOfMeasureWithDash = uomStr;
                }
                else if (uom == 1)
                {
                    FormattedSecondaryUnitOfMeasureWithDash = uomStr;
                }
                else
                {
                    FormattedTertiaryUnitOfMeasureWithDash = uomStr;
                }
            }

            // The primary string is always appended, even when it is empty, while secondary and
            // tertiary each add a newline only when present. For example, primary "EA - 1", an
            // empty secondary and tertiary "CS - 12" give "EA - 1", a newline, then "CS - 12".
            var uoms = new System.Text.StringBuilder();
            uoms.Append(FormattedPrimaryUnitOfMeasureWithDash);

            if (!string.IsNullOrEmpty(FormattedSecondaryUnitOfMeasureWithDash))
            {
                uoms.Append(Environment.NewLine);
                uoms.Append(FormattedSecondaryUnitOfMeasureWithDash);
            }

            if (!string.IsNullOrEmpty(FormattedTertiaryUnitOfMeasureWithDash))
            {
                uoms.Append(Environment.NewLine);
                uoms.Append(FormattedTertiaryUnitOfMeasureWithDash);
            }

            FormattedUoms = uoms.ToString().NullTrim();
        }
        #endregion
    }
}
