/*
 * Maps an Inventory record to its concrete truck view model by item type. Hardgood and consignment
 * items are split three ways by tracking. Gas and rental items each get one fixed type, and any
 * other item type falls back to a plain hardgood. The method never constructs the gas
 * serial-tracked or bulk rental types.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    #region class TruckInventoryViewModelFactory

    public static class TruckInventoryViewModelFactory
    {
        #region static methods

        public static ITruckInventoryViewModel CreateInventoryItemViewModel(Inventory inventoryItem)
        {
            ITruckInventoryViewModel result = null;

            switch (inventoryItem.ItemType)
            {
                case ItemType.Hardgood:
                case ItemType.Consignment:
                    // The serial check comes first, so an item that is both serial-required and
                    // lot-tracked gets the serial view model.
                    if (inventoryItem.IsSerialNumberRequired)
                    {
                        result = new TruckInventoryViewModelHardgoodSerialTracked(inventoryItem);
                    }
                    else if (inventoryItem.IsLotTracked)
                    {
                        result = new TruckInventoryViewModelHardgoodLotTracked(inventoryItem);
                    }
                    else
                    {
                        result = new TruckInventoryViewModelHardgood(inventoryItem);
                    }
                    break;
                case ItemType.Gas:
                    result = new TruckInventoryViewModelGas(inventoryItem);
                    break;
                case ItemType.Rental:
                    result = new TruckInventoryViewModelRental(inventoryItem);
                    break;
                // Unlisted item types, including any added to the enum later, are treated as
                // untracked hardgoods.
                default:
                    result = new TruckInventoryViewModelHardgood(inventoryItem);
                    break;
            }

            return result;
        }

        #endregion static methods
    }

    #endregion class TruckInventoryViewModelFactory
}
