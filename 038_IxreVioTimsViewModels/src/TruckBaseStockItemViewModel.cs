using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// One line of the current truck's base stock.
    /// </summary>
    public class TruckBaseStockItemViewModel : BaseViewModel
    {
        public TruckBaseStockItemViewModel(TruckBaseStockInventoryItem item)
        {
            Item = item;
        }

        /// <summary>
        /// Both description lines joined by a space; empty when neither is set.
        /// </summary>
        public string Description => $"{Item.Description1} {Item.Description2}".Trim();
        public TruckBaseStockInventoryItem Item { get; }
        public string Quantity => Item.Quantity.ToStringUsingDecimalPlaces();
        public string SupplierPart => DataFormatter.FormatSupplierPart(Item.Supplier, Item.Part);
        public string UnitOfMeasure => Item.UnitOfMeasure;

        public override int CompareTo(object obj)
        {
            var result = base.CompareTo(obj);
            return result != 0 ? result : string.Compare(SupplierPart, ((TruckBaseStockItemViewModel)obj).SupplierPart, System.StringComparison.CurrentCulture);
        }
    }
}
