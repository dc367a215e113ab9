/*
 * Builds a selectable row for one Inventory record. It merges the two description fields into
 * FullDescription and formats supplier and part into SupplierPartUpper, which is shown and used to
 * break sort ties. The bin location comes from the item's first location, if there is one.
 */
namespace IxreVio.Tims.ViewModels
{
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.Tims.Models;
    using System;
    using System.Linq;

    public class MatchingInventoryViewModel : BaseViewModel
    {
        public MatchingInventoryViewModel(Inventory inventory)
        {
            Inventory = inventory;

            var description1 = Inventory.Description2.NullTrim();
            var description2 = Inventory.Description.NullTrim();
            // When both trimmed descriptions are present, the result is Description, a newline,
            // then Description2, so "Valve" and "Brass" give "Valve", a newline, "Brass". When one
            // of them is empty, only the other is used.
            FullDescription =
                (string.IsNullOrEmpty(description1)
                    ? description2
                    : (string.IsNullOrEmpty(description2)
                        ? description1
                        : description2 + Environment.NewLine + description1));
            SupplierPartUpper = DataFormatter.FormatSupplierPart(Inventory.Supplier, Inventory.Part);
            Supplier = inventory.Supplier;
            Part = inventory.Part;

            if (inventory.Locations.HasData())
            {
                // HasData guards First(); without locations, BinLocation stays null.
                BinLocation = inventory.Locations.First().BinLocation1;
            }
        }

        #region Public Properties

        public string BinLocation { get; set; }
        public bool CanBeSelected { get; set; }
        public string FullDescription { get; set; }
        public bool HasBeenCounted { get; set; }
        public Guid? Id { get; set; }
        public Inventory Inventory { get; private set; }
        public string Part { get; set; }
        public string Supplier { get; set; }
        public string SupplierPartUpper { get; set; }
        #endregion

        /// <summary>
        /// When the base ties, rows are ordered by SupplierPartUpper, and obj must then be a
        /// MatchingInventoryViewModel.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var comparedValue = base.CompareTo(obj);

            if (comparedValue == 0)
            {
                MatchingInventoryViewModel model = (MatchingInventoryViewModel)obj;
                comparedValue = string.Compare(SupplierPartUpper, model.SupplierPartUpper, StringComparison.CurrentCulture);
            }

            return comparedValue;
        }
    }
}
