/*
 * Connects an order and the current customer to the base delivery charge helper. The base class
 * reads charges and the customer maximum through the overrides here. It pushes display and value
 * changes back through three callbacks supplied at construction. Order can be replaced later, and
 * later charge lookups then use the new order.
 */
using System;
using IxreVio.MobileCore.ViewModels.Helpers;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class DeliveryChargeHelper : BaseDeliveryChargeHelper
    {
        public DeliveryChargeHelper(Action resetNotEditingDeliveryCharge, Action<decimal> updateDeliveryCharge, Action<string> setDeliveryCharge, Order order)
        {
            mResetNotEditingDeliveryCharge = resetNotEditingDeliveryCharge;
            mUpdateDeliveryCharge = updateDeliveryCharge;
            mSetDeliveryCharge = setDeliveryCharge;

            mOrder = order;
        }

        public Order Order
        {
            get
            {
                return mOrder;
            }
            set
            {
                mOrder = value;
            }
        }

        public override void ResetNotEditingDeliveryCharge()
        {
            mResetNotEditingDeliveryCharge();
        }

        protected override decimal? GetMaxOrderDeliveryCharge()
        {
            var customerMaxDeliveryCharge = CurrentCustomer.Instance.MaximumDeliveryCharge;

            // A missing, zero or negative customer maximum means no cap, so null is returned. For
            // example, 25 returns 25 and 0 returns null.
            return ((customerMaxDeliveryCharge ?? decimal.Zero) <= decimal.Zero)
                ? (decimal?) null
                : customerMaxDeliveryCharge.Value;
        }

        protected override decimal GetOrderDeliveryCharge()
        {
            // Both order-based overrides read whichever order is current, so assigning Order
            // redirects them without creating a new helper.
            return mOrder.GetDeliveryCharge();
        }

        protected override decimal GetOrderLineDeliveryCharges()
        {
            return mOrder.GetOrderLineDeliveryCharges();
        }

        protected override void SetDeliveryCharge(string deliveryCharge)
        {
            mSetDeliveryCharge(deliveryCharge);
        }

        protected override void UpdateDeliveryCharge(decimal deliveryCharge)
        {
            mUpdateDeliveryCharge(deliveryCharge);
        }

        /// <summary>
        /// Set by the constructor or the Order setter; mOrder must not be null when the charge
        /// overrides run.
        /// </summary>
        Order mOrder;
        /// <summary>
        /// Fixed at construction; each non-order override simply invokes one of these callbacks.
        /// </summary>
        readonly Action mResetNotEditingDeliveryCharge;
        readonly Action<decimal> mUpdateDeliveryCharge;
        readonly Action<string> mSetDeliveryCharge;
    }
}
