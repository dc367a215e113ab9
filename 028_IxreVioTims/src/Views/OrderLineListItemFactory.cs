/*
 * Picks which order line list item view to create from the line's settings and item type, then
 * builds it and returns it as a View. Warehouse transfers in new order mode always get the plain
 * hardgood layout. Otherwise gas lines get a cylinder layout, hardgood lines a hardgood layout,
 * and any other item type the basic one.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public static class OrderLineListItemFactory
    {
        #region Private Properties

        private static readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        /// <summary>
        /// IsNewOrderMode is read through this property on each CreateOrderLineListItem call.
        /// </summary>
        private static ILocalSettings LocalSettings => mLocalSettings.Value;

        #endregion Private Properties

        #region Public Static Methods

        public static View CreateOrderLineListItem(IOrderLineViewModel viewModel)
        {
            OrderLineListItemBase item;

            // Checked before the item type, so a warehouse transfer line in new order mode gets
            // OrderLineListItemHardgood even when it is a gas item.
            if (LocalSettings.IsNewOrderMode && viewModel.OrderLine.IsWarehouseTransfer)
            {
                item = new OrderLineListItemHardgood(viewModel);
            }
            else
            {
                switch (viewModel.OrderLine.ItemType)
                {
                    case ItemType.Gas:

                        // The serial layout needs ACM tracking and either a line that is not
                        // customer owned or a customer-owned line that already has gas serial
                        // numbers; customer-owned lines without serials fall through to the lot
                        // and plain cylinder checks.
                        if (viewModel.OrderLine.IsCylinderAcmTracked && (!viewModel.OrderLine.IsCustomerOwned || (viewModel.OrderLine.IsCustomerOwned && viewModel.OrderLine.GasSerialNumbers.HasData())))
                        {
                            item = new OrderLineListItemCylinderSerial(viewModel);
                        }
                        else if (viewModel.OrderLine.IsLotTracked)
                        {
                            item = new OrderLineListItemCylinderLotTracked(viewModel);
                        }
                        else
                        {
                            item = new OrderLineListItemCylinder(viewModel);
                        }

                        break;

                    case ItemType.Hardgood:
                        // Serial tracking wins over lot tracking when both flags are set.
                        if (viewModel.OrderLine.IsSerialTracked)
                        {
                            item = new OrderLineListItemHardgoodSerial(viewModel);
                        }
                        else if (viewModel.OrderLine.IsLotTracked)
                        {
                            item = new OrderLineListItemHardgoodLotTracked(viewModel);
                        }
                        else
                        {
                            item = new OrderLineListItemHardgood(viewModel);
                        }

                        break;

                    default:
                        item = new OrderLineListItemBasic(viewModel);
                        break;
                }
            }

            // Actually build the item
            item.Build();

            // Every branch assigns item and Build has run by this point, so callers receive a
            // laid-out view.
            return item;
        }

        #endregion Public Static Methods
    }
}
