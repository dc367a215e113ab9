/*
 * View model for gas items that keeps all base behaviour and only reports LoadedByQuantity as
 * true.
 */
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    #region class TruckInventoryViewModelGas

    public class TruckInventoryViewModelGas : TruckInventoryViewModelBase
    {
        public TruckInventoryViewModelGas(Inventory inventoryItem)
            : base(inventoryItem)
        {
        }

        public override bool LoadedByQuantity => true;
    }

    #endregion class TruckInventoryViewModelGas
}
