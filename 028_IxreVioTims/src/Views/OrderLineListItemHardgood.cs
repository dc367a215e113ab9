/*
 * Lays out a hardgood order line by adding the base quantity rows and then calling a tracking hook
 * that does nothing here; the serial and lot tracked subclasses override that hook to add their
 * rows.
 */
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class OrderLineListItemHardgood : OrderLineListItemBase
    {
        public OrderLineListItemHardgood(IOrderLineViewModel viewModel)
            : base(viewModel)
        {
        }

        public virtual void AddOrderQuantityTrackingInfo()
        {
        }

        public override void AddQuantityInformation()
        {
            base.AddQuantityInformation();

            AddOrderQuantityTrackingInfo();
        }
    }
}
