/*
 * Builds a read-only history line for one physical inventory count detail: formatted
 * supplier-part, bin location, counted quantity text and the description of the count action. Date
 * and time come from the clock at the moment the row is built, not from the detail.
 */
namespace IxreVio.Tims.ViewModels
{
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.Tims.Models;
    using System;

    public class PhysicalInventoryHardgoodDetailHistoryViewModel : BaseViewModel
    {
        public PhysicalInventoryHardgoodDetailHistoryViewModel(PhysicalInventoryHardgoodDetail physicalInventoryHardgoodDetail)
        {
            SupplierPart = DataFormatter.FormatSupplierPart(physicalInventoryHardgoodDetail.Supplier, physicalInventoryHardgoodDetail.Part);
            BinLocation = physicalInventoryHardgoodDetail.BinLocation;
            // A missing count shows as zero with the detail's decimal places, so a null count with
            // two decimals gives the text for 0 at two places.
            Count = physicalInventoryHardgoodDetail.CountedQuantity.HasValue
                ? physicalInventoryHardgoodDetail.CountedQuantity.Value.ToStringUsingDecimalPlaces(physicalInventoryHardgoodDetail.DecimalsInQuantity)
                : default(decimal).ToStringUsingDecimalPlaces(physicalInventoryHardgoodDetail.DecimalsInQuantity);
            var now = DateTime.Now;
            // "d" and "T" are the current culture's short date and long time patterns, both taken
            // from the same captured instant.
            CreationDate = now.ToString("d");
            CreationTime = now.ToString("T");
            NewOrUpdate = physicalInventoryHardgoodDetail.CountAction.ToDescription();
        }

        #region Public Properties
        public string BinLocation { get; set; }
        public string Count { get; set; }
        public string CreationDate { get; set; }
        public string CreationTime { get; set; }
        public string NewOrUpdate { get; set; }
        public string SupplierPart { get; set; }
        #endregion
    }
}
