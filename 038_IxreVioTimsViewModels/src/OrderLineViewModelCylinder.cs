/*
 * Adapts a cylinder order line to the order-entry screen, mapping text fields for ordered, shipped
 * and returned quantities and for volume onto the underlying OrderLine and raising change
 * notifications. Volume is entered in two steps: the Volume setter only buffers text in mVolume,
 * and CoerceVolume parses it, writes OrderLine.Volume and then reprices through either the
 * override price or the total. For variable-volume gas, price and cost are spread per cylinder:
 * rate times volume divided by SpecialFactor times a cylinder count, with a zero divisor treated
 * as one. The returned count drives the pickup reason requirement, which Validate checks alongside
 * the volume rules.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Order;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{

    #region Supporting and Interface firewall functions
    //Do not modify
    public class OrderLineViewModelCylinder : OrderLineViewModelBase
    {
        #region Field Names
        #endregion

        #region BackingVariables
        #endregion

        #region ContructorsDestructors
        public OrderLineViewModelCylinder(IxreVio.Tims.Models.OrderLine orderline)
            : base(orderline)
        {
        }
        #endregion

        #region Overrides
        public override bool AllowVolumeEntry
        {
            get { return true; }
        }

        public override ShipOrReturn CylinderShipReturn
        {
            // Yields ShipAndReturn only when PrintShipsReturns is set, otherwise NotApplicable;
            // the Ship and Return flag checks in this class depend on this value.
            get { return (OrderLine.PrintShipsReturns && base.OrderLine.PrintShipsReturns ? ShipOrReturn.ShipAndReturn : ShipOrReturn.NotApplicable); }
        }

        //Placing content in region Custom Code  will prevent
        //overwriting on next generation - This is done
        #region Custom Code
        public override bool IsCustomerOwned
        {
            get { return OrderLine.IsCustomerOwned; }
            set { base.OrderLine.IsCustomerOwned = value; }
        }

        public override bool IsVolumeRequired
        {
            get { return OrderLine.IsVariableVolumeGas; }
        }

        public override string LineTypeSpecificPrice
        {
            get { return base.OrderLine.LineTypeSpecificPrice; }
            set { base.OrderLine.LineTypeSpecificPrice = value; }
        }

        public override PickupReasonCodeRequirement PickupReasonCodeRequirement
        {
            get
            {
                // Starts at NotNeeded, and only lines whose ship/return mode includes Return can
                // raise it.
                var requirements = PickupReasonCodeRequirement.NotNeeded;

                if (CylinderShipReturn.HasFlag(ShipOrReturn.Return))
                {
                    switch (OrderLine.PickupReasonType)
                    {
                        case PickupReasonConfig.Optional:
                            requirements = PickupReasonCodeRequirement.Optional;
                            break;
                        case PickupReasonConfig.Required:
                            requirements = PickupReasonCodeRequirement.Needed;
                            break;
                    }

                    // Example: with Required configured but zero cylinders returned, the result is
                    // Removed instead of Needed, and Validate tests only Needed and Optional, so
                    // Removed raises neither an error nor a warning.
                    if (OrderLine.CylindersReturned == 0 && requirements != PickupReasonCodeRequirement.NotNeeded)
                    {
                        requirements = PickupReasonCodeRequirement.Removed;
                    }
                }

                return requirements;
            }
        }

        public override string QuantityOrdered
        {
            get { return OrderLine.QuantityOrdered.ToString(DecimalsInQuantity); }
            set
            {
                // Text that does not parse as a decimal is ignored, leaving both Quantity and
                // QuantityOrdered unchanged.
                if (decimal.TryParse(value, out decimal quantityOrdered))
                {
                    OrderLine.Quantity = quantityOrdered;
                    OrderLine.QuantityOrdered = quantityOrdered;

                    if (string.IsNullOrEmpty(Ships) && CylinderShipReturn.HasFlag(ShipOrReturn.Ship))
                    {
                        // Pre-populate the Ships field from Shipped. If the user clears the Ships field, it stays blank
                        Ships = Convert.ToInt32(OrderLine.QuantityShipped).ToString();
                    }
                }
            }
        }
        public override string Returns
        {
            get { return base.OrderLine.CylindersReturned.ToString(); }
            set
            {
                // Blank or whitespace-only input resets the count to zero, while non-blank text
                // that fails to parse keeps the previous count.
                if (string.IsNullOrEmpty(value.NullTrim()))
                {
                    base.OrderLine.CylindersReturned = 0;
                }
                else
                {
                    if (int.TryParse(value, out int cylindersReturned))
                    {
                        base.OrderLine.CylindersReturned = cylindersReturned;
                    }
                }

                // The pickup reason requirement depends on CylindersReturned, so bindings must
                // re-read it after every edit here.
                this.RaisePropertyChanged(() => PickupReasonCodeRequirement);
            }
        }

        public override ShipOrReturn ShipOrReturn
        {
            get { return ShipOrReturn.Ship; }
            set { }
        }

        public override string Ships
        {
            get { return base.OrderLine.CylindersShipped.ToString(); }
            set
            {
                if (string.IsNullOrEmpty(value.NullTrim()))
                {
                    base.OrderLine.CylindersShipped = 0;
                }
                else if (int.TryParse(value, out int cylindersShipped))
                {
                    base.OrderLine.CylindersShipped = cylindersShipped;
                }
            }
        }

        /// <summary>
        /// The getter shows the committed OrderLine.Volume, not the buffered text, so a typed value
        /// appears only after CoerceVolume commits it.
        /// </summary>
        public override string Volume
        {
            get { return OrderLine.Volume.ToStringUsingDecimalPlaces(DecimalsInVolume); }
            set { mVolume = value; }
        }

        public override void CoerceVolume()
        {
            // Unparseable text is left in the buffer without touching OrderLine.Volume or any
            // price.
            if (decimal.TryParse(mVolume, out decimal volume))
            {
                int decimalsInVolume = DecimalsInVolume;

                OrderLine.Volume = mVolume.ToDecimal(decimalsInVolume);
                // Writing the formatted value back through the setter makes the buffer match the
                // committed volume.
                Volume = OrderLine.Volume.ToStringUsingDecimalPlaces(decimalsInVolume);
                this.RaisePropertyChanged(() => Volume);

                // With a line-type price, the per-cylinder override price is recomputed from the
                // new volume; otherwise only the total is refreshed.
                if (!string.IsNullOrEmpty(LineTypeSpecificPrice))
                    UpdateOverridePrice();
                else
                    UpdateTotalAmount();
            }
        }

        public override decimal? GetCalculatedLocationPrice()
        {
            decimal? locationPrice = null;

            // Null means no volume-based price applies: the line has no volume or is not
            // variable-volume gas.
            if (OrderLine.Volume > 0 && OrderLine.IsVariableVolumeGas)
            {
                locationPrice = _CalculateVariableVolumePrice();
            }

            return locationPrice;
        }

        public override bool IsQuantityValid(ShipOrReturn shipOrReturn)
        {
            // Only returns are checked, and the method always returns true, so an excess shows a
            // warning but never rejects the quantity.
            if (shipOrReturn == ShipOrReturn.Return)
            {
                int result;

                // The balance is taken by supplier and part when configured, otherwise by supplier
                // under the Item purge method, or else by cylinder rental group.
                if (StaticConfiguration.Order.DoCheckItemOnCylinderReturn)
                {
                    result = AccountsManager.CalculateCylinderBalanceByMajorMin(
                        CurrentCustomer.Instance, OrderLine.Supplier, OrderLine.Part);
                }
                else
                {
                    result = (StaticConfiguration.Order.CylinderPurgeMethod == CylinderPurgeMethod.Item) //no searching required!
                                 ? AccountsManager.CalculateCylinderBalanceBySupplier(CurrentCustomer.Instance, OrderLine.Supplier)
                                 : AccountsManager.CalculateCylinderBalanceByGroup(CurrentCustomer.Instance, OrderLine.CylinderRentalGroup);
                }

                string message = $"Warning: Returns greater than balance of {result}";

                if (OrderLine.CylindersReturned > result)
                {
                    DialogManager.Show(new IxreVio.MobileCore.Models.DialogMessage
                        { ButtonAcceptText = "OK", Message = message, Title = "Cylinder Returns" });
                }
            }

            return true;
        }

        public override void QuantityChanged(ShipOrReturn shipOrReturn, string bindingName)
        {
            // prevents double updates to Volume when quantity is changed by binding
            if (bindingName == OrderLineConstants.QuantityBindings[ShipOrReturn.Ship])
            {
                _UpdateVolume();
            }

            // Clearing returns to zero also clears any pickup reason code entered earlier.
            if (bindingName == nameof(Returns) &&
                OrderLine.CylindersReturned == 0)
                PickupReasonCode = null;

            base.QuantityChanged(shipOrReturn, bindingName);
        }


        public override void UpdateCost(decimal locationCost)
        {
            if (OrderLine.Volume > 0 && OrderLine.IsVariableVolumeGas)
            {
                Cost = locationCost.ToString();

                // Example: locationCost 0.50 and Volume 300 give 150; with SpecialFactor 1 and
                // QuantityShipped 2 the per-cylinder cost is 75.00 at two price decimals.
                var costForVolume = locationCost * OrderLine.Volume;
                var quantityShippped = OrderLine.SpecialFactor * OrderLine.QuantityShipped;

                // A zero divisor is replaced by one, so the whole volume cost is charged as a
                // single unit.
                if (quantityShippped == 0)
                    quantityShippped = 1;

                var price = decimal.Round(costForVolume / quantityShippped, OrderLine.DecimalsInPrice, MidpointRounding.AwayFromZero);
                Cost = price.ToString();
            }
            else
                base.UpdateCost(locationCost);
        }

        public override void UpdateOverridePrice()
        {
            // Only lines priced per cubic foot are recalculated; other price sources leave
            // everything unchanged.
            if (PriceSourceType == OrderLinePriceSourceType.PerCf)
            {
                decimal? lineTypeSpecificPrice = OrderLine.GetLineTypeSpecificPrice();

                if (lineTypeSpecificPrice == null)
                {
                    // Without a line-type price the override text is cleared, and the total is
                    // still recomputed below.
                    OverridePrice = string.Empty;
                }
                else if (OrderLine.QuantityShipped > 0 && OrderLine.SpecialFactor > 0)
                {
                    // Example: rate 0.10, Volume 300, QuantityShipped 2 and SpecialFactor 1 give
                    // 15 per cylinder; the result is not rounded here.
                    OrderLine.OverridePrice = lineTypeSpecificPrice * OrderLine.Volume / OrderLine.QuantityShipped / OrderLine.SpecialFactor;

                    LineTypeSpecificPrice = ((decimal)lineTypeSpecificPrice).ToDollarStringUsingDecimalPlaces(OrderLine.DecimalsInPrice);
                    this.RaisePropertyChanged(() => LineTypeSpecificPrice);
                }

                this.RaisePropertyChanged(() => OverridePrice);

                UpdateTotalAmount();
            }
        }

        public override void UpdateQuantities()
        {
            base.UpdateQuantities();

            // When shipping applies and Ships is empty, shipped cylinders are copied from
            // QuantityShipped; Convert.ToInt32 rounds a fractional decimal to the nearest integer,
            // ties to even, so 2.5 becomes 2.
            if (CylinderShipReturn.HasFlag(CylinderShipReturn & ShipOrReturn.Ship) && string.IsNullOrEmpty(Ships))
            {
                base.OrderLine.CylindersShipped = Convert.ToInt32(OrderLine.QuantityShipped);

                this.RaisePropertyChanged(() => Ships);
            }

            if (OrderLine.IsQuote)
            {
                // Quotes always show zero shipped cylinders.
                Ships = "0";
            }
        }

        public override void UpdateTotalAmount()
        {
            base.UpdateTotalAmount();

            // Quotes are priced on the ordered quantity and other lines on the shipped quantity,
            // for example 3 shipped at 15 gives 45.
            OrderLine.CustomerPortion = (OrderLine.IsQuote ? OrderLine.QuantityOrdered : OrderLine.QuantityShipped) * GetItemPrice();

            // Both extended prices are overwritten with the customer portion after the base
            // calculation.
            OrderLine.ExtendedPrice = OrderLine.CustomerPortion;
            OrderLine.ExtendedActualPrice = OrderLine.CustomerPortion;


            this.RaisePropertyChanged(() => CustomerPortion);

        }

        public override void UpdateVolume(bool forceUpdate)
        {
            base.UpdateVolume(forceUpdate);

            // Unless forced, volume is derived only for variable-volume gas that has shipped
            // cylinders but no volume yet, so an entered volume is not overwritten.
            if (forceUpdate || (OrderLine.IsVariableVolumeGas && OrderLine.QuantityShipped > 0 && OrderLine.Volume == 0))
            {
                _UpdateVolume();
            }
        }

        public override ValidationResult Validate()
        {
            // The result starts valid; errors set kill and add a message, while a warning changes
            // only ValidationState.
            var validationResult = new ValidationResult() { IsValid = true, Message = new List<string>() };
            bool kill = false;
            bool warning = false;

            if (IsVolumeRequired)
            {
                if (OrderLine.QuantityOrdered == 0 && OrderLine.Volume != 0)
                {
                    kill = true;

                    validationResult.Message.Add("No cylinders ordered - volume must be zero");
                }

                // A zero volume with cylinders ordered is rejected only in Order mode.
                if (OrderLine.MobileOrderMode == MobileOrderMode.Order && IsVolumeRequired && OrderLine.QuantityOrdered != 0 && OrderLine.Volume == 0)
                {
                    kill = true;

                    validationResult.Message.Add("Volume cannot be zero");
                }
            }

            if (string.IsNullOrEmpty(OrderLine.PickupReasonCode.NullTrim()))
            {
                if (PickupReasonCodeRequirement == PickupReasonCodeRequirement.Needed)
                {
                    kill = true;

                    validationResult.Message.Add("Missing pickup reason code");
                }
                else if (PickupReasonCodeRequirement == PickupReasonCodeRequirement.Optional)
                {
                    warning = true;
                }
            }

            // When neither flag is set, ValidationState keeps whatever value it already had.
            if (kill)
            {
                validationResult.IsValid = false;

                ValidationState = OrderLineValidationState.Invalid;
            }
            else if (warning)
            {
                ValidationState = OrderLineValidationState.Warning;
            }

            return validationResult;
        }
        #endregion
        #endregion

        #region Data Members
        #endregion

        #region MutatingProperties
        /// <summary>
        /// Holds the raw volume text from the Volume setter until CoerceVolume parses and commits
        /// it.
        /// </summary>
        protected string mVolume;
        #endregion

        #region Methods
        private decimal _CalculateVariableVolumePrice()
        {
            // Unlike UpdateCost, the divisor uses QuantityOrdered. Example: ItemPrice 0.10 and
            // Volume 300 give 30; with SpecialFactor 1 and QuantityOrdered 3 the price is 10.
            var quantityShippped = OrderLine.SpecialFactor * OrderLine.QuantityOrdered;
            decimal price = OrderLine.ItemPrice * OrderLine.Volume;

            if (quantityShippped == 0)
                quantityShippped = 1;

            return decimal.Round(price / quantityShippped, OrderLine.DecimalsInPrice, MidpointRounding.AwayFromZero);
        }

        private void _UpdateVolume()
        {
            // Example: SpecialFactor 1, UnitOfMeasureCount 150 and QuantityShipped 2 give a volume
            // of 300, which CoerceVolume then commits and reprices.
            Volume = (OrderLine.SpecialFactor * OrderLine.UnitOfMeasureCount * OrderLine.QuantityShipped).ToString();

            CoerceVolume();
        }
        #endregion
        #endregion
    }
}
