/*
 * Adapts an IInventoryScan for a list row. Most properties fall back to empty text, zero, false or
 * -1 when no scan or inventory item is present. Update swaps the wrapped scan but raises no change
 * notifications.
 */
using System;

using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class ScanViewModel : BaseViewModel
    {
        public ScanViewModel(IInventoryScan inventoryScan)
        {
            Update(inventoryScan);
        }

        public string Barcode => InventoryScan == null ? string.Empty : InventoryScan.Barcode;
        public string Description => InventoryScan == null || InventoryScan.InventoryItem == null
            ? string.Empty
            : InventoryScan.InventoryItem.FullDescription();
        /// <summary>
        /// With no scan, each read produces a different new Guid.
        /// </summary>
        public Guid Id => InventoryScan?.Id ?? Guid.NewGuid();
        public int Index => InventoryScan?.Index ?? 0;
        /// <summary>
        /// Unlike the neighbouring properties, this one and InventoryMatchType have no null
        /// fallback and need a non-null InventoryScan.
        /// </summary>
        public Inventory InventoryItem => InventoryScan.InventoryItem;
        public InventoryMatchType InventoryMatchType => InventoryScan.InventoryMatchType;
        public IInventoryScan InventoryScan { get; set; }
        public bool IsMatched => InventoryScan?.IsMatched ?? false;
        public bool IsMatchInProgress => InventoryScan?.IsMatchInProgress ?? false;
        public GalaSoft.MvvmLight.Command.RelayCommand<object> ListItemTappedCommand { get; set; }
        public string MatchType => InventoryScan == null ? string.Empty : InventoryScan.MatchType;
        public string SupplierPart => InventoryScan == null || InventoryScan.InventoryItem == null
            ? string.Empty
            : InventoryScan.InventoryItem.SupplierPartUpper();
        public int Type => InventoryScan?.Type ?? -1;

        public void Update(IInventoryScan inventoryScan)
        {
            InventoryScan = inventoryScan;
        }
    }
}
