/*
 * Holds the settings a scanning page is opened with: which barcode type to scan, the location,
 * part and supplier that narrow lookups, and flags that decide which scanned items are accepted.
 */
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class ScanningPageModel
    {
        public bool AllowAnyItemType { get; set; }
        public BarcodeScanType BarcodeScanType { get; set; }
        public string Location { get; set; }
        public string Part { get; set; }
        public bool RequireQuantityControlledItem { get; set; }
        public bool RequireScanMatch { get; set; }
        public bool RequireTagIdItem { get; set; }
        public string ScanErrorMessage { get; set; }
        public string Supplier { get; set; }
    }
}
