/*
 * View model for untracked hardgoods that keeps all base behaviour and only reports
 * LoadedByQuantity as true.
 */
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    #region class TruckInventoryViewModelHardgood

    public class TruckInventoryViewModelHardgood : TruckInventoryViewModelBase
    {
        public TruckInventoryViewModelHardgood(Inventory inventoryItem)
            : base(inventoryItem)
        {
        }

        public override bool LoadedByQuantity => true;
    }

    #endregion class TruckInventoryViewModelHardgood
}
