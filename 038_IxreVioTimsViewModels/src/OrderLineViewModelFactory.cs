/*
 * Chooses the concrete order-line view model for an OrderLine from its item type and tracking
 * flags, then refreshes that view model's quantities, volume and total before returning it. A
 * second method chooses a tracking-info view model in the same way, but can return null. Local
 * settings are read through a static lazy dependency that all calls share.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.ViewModels
{
    public static class OrderLineViewModelFactory
    {
        public static ILocalSettings LocalSettings => mLocalSettings.Value;
        
        public static IOrderLineViewModel CreateOrderLineViewModel(OrderLine orderLine)
        {
            IOrderLineViewModel orderLineViewModel;

			// In new-order mode a warehouse transfer always gets the plain hardgood view model,
			// before any item-type or tracking check runs.
			if (LocalSettings.IsNewOrderMode && orderLine.IsWarehouseTransfer)
				orderLineViewModel = new OrderLineViewModelHardgood(orderLine);
            else
			switch (orderLine.ItemType)
			{
				case ItemType.Gas:
					if (orderLine.IsCylinderAcmTracked)
					{
						// ACM-tracked cylinders that can be customer owned get the extended serial
						// view model, and the configured display flag is passed to that check.
						if (orderLine.CanAcmLineBeCustomerOwned(StaticConfiguration.Order.DoDisplayCustomerOwnedCylinder))
							orderLineViewModel = new OrderLineViewModelCylinderSerialTrackedExtended(orderLine);
						else
							orderLineViewModel = new OrderLineViewModelCylinderSerialTracked(orderLine);
					}
					else if (orderLine.IsLotTracked)						
						orderLineViewModel = new OrderLineViewModelCylinderLotTracked(orderLine);
					else
						orderLineViewModel = new OrderLineViewModelCylinder(orderLine);
					break;
				case ItemType.Hardgood:
					if (orderLine.IsSerialTracked)					
						orderLineViewModel = new OrderLineViewModelHardgoodSerialTracked(orderLine);					
					else if (orderLine.IsLotTracked)						
						orderLineViewModel = new OrderLineViewModelHardgoodLotTracked(orderLine);										
					else
						orderLineViewModel = new OrderLineViewModelHardgood(orderLine);
					break;
				// Any other item type falls back to the plain hardgood view model.
				default:
					orderLineViewModel = new OrderLineViewModelHardgood(orderLine);
					break;
			}

            // The total is computed last, after the quantities and any variable-volume update have
            // been applied.
            orderLineViewModel.UpdateQuantities();

			if (orderLineViewModel.OrderLine.IsVariableVolumeGas)
                orderLineViewModel.UpdateVolume(false);
            
			orderLineViewModel.UpdateTotalAmount();

			return orderLineViewModel;
        }

	    public static ITrackingInfoViewModel CreateTrackingInformationViewModel(OrderLine orderline, TrackingInformation trackingInformation)
	    {
		    // This stays null for gas or hardgood lines with neither serial nor lot tracking, and
		    // for any other item type, so callers can receive null.
		    ITrackingInfoViewModel trackingInfoViewModel = null;
		    switch (orderline.ItemType)
		    {
				case ItemType.Gas:
					if (orderline.IsCylinderAcmTracked)
						trackingInfoViewModel = new TrackingInfoViewModelCylinderSerial(trackingInformation) { BackingObject = trackingInformation.BackingObject };
					else if (orderline.IsLotTracked)
						trackingInfoViewModel = new TrackingInfoViewModelCylinderLot(trackingInformation);
				    break;
				case ItemType.Hardgood:
				    if (orderline.IsSerialTracked)
					    trackingInfoViewModel = new TrackingInfoViewModelHardgoodSerial(trackingInformation);
				    else if (orderline.IsLotTracked)
						trackingInfoViewModel = new TrackingInfoViewModelHardgoodLot(trackingInformation);
				    break;
			}
		    return trackingInfoViewModel;
	    }
	    #region Private Attributes

	    /// <summary>
	    /// This is resolved on first access through LocalSettings and shared by every call.
	    /// </summary>
	    private static readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

	    #endregion
    }

}
