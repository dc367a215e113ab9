/*
 * Backs a hardgood order line whose direction is fixed to Ship. Setting the ordered-quantity text
 * updates both Quantity and QuantityOrdered. The total is the quantity multiplied by the item
 * price. Validation extends the base result with a pickup-reason-code check and sets the line's
 * validation state.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
	public class OrderLineViewModelHardgood : OrderLineViewModelBase
	{
		public OrderLineViewModelHardgood(OrderLine orderline) : base(orderline)
		{
		}

	    /// <summary>
	    /// Quote lines report no tracking information.
	    /// </summary>
	    public override bool HasTrackingInformation => !OrderLine.IsQuote;
	    public override string QuantityOrdered
	    {
		    get { return OrderLine.QuantityOrdered.ToString(DecimalsInQuantity); }
		    set
		    {
			    decimal newvalue;
			    // Text that is not a valid decimal is ignored, so both quantities stay unchanged.
			    if (decimal.TryParse(value, out newvalue))
            {
				    OrderLine.Quantity = newvalue;
				    OrderLine.QuantityOrdered = newvalue;
			    }
		    }
	    }

	    public override ShipOrReturn ShipOrReturn
	    {
		    get { return ShipOrReturn.Ship; }
		    // Assignments are ignored, so the line always reports Ship.
		    set { /* no op */ }
	    }

	    public override void UpdateTotalAmount()
        {
			base.UpdateTotalAmount();
			// Quotes are priced on the ordered quantity and other lines on the shipped quantity.
			// For example, 3 shipped at 2.50 gives 7.50, and the same value goes to both extended
			// prices.
			OrderLine.CustomerPortion = (OrderLine.IsQuote ? OrderLine.QuantityOrdered : OrderLine.QuantityShipped) * GetItemPrice();
			OrderLine.ExtendedPrice = OrderLine.CustomerPortion;
			OrderLine.ExtendedActualPrice = OrderLine.CustomerPortion;
			RaisePropertyChanged(() => CustomerPortion);
        }

	    public override ValidationResult Validate()
	    {
		    var validationResult = base.Validate();

			// pickup reason code
		    bool foundInvalidity = validationResult.Message.Count > 0;
		    bool foundAdvisory = false;
		    // A missing code fails validation when it is needed and only raises a warning when it
		    // is optional.
		    if (string.IsNullOrEmpty(OrderLine.PickupReasonCode.NullTrim()))
		    {
			    if (PickupReasonCodeRequirement == PickupReasonCodeRequirement.Needed)
			    {
				    foundInvalidity = true;
				    validationResult.Message.Add("Missing pickup reason code");
			    }
			    else if (PickupReasonCodeRequirement == PickupReasonCodeRequirement.Optional)
			    {
				    foundAdvisory = true;
			    }
		    }

		    // Invalid takes priority over a warning; if neither applies, ValidationState keeps
		    // whatever base validation set.
		    if (foundInvalidity)
		    {
			    validationResult.IsValid = false;
			    ValidationState = OrderLineValidationState.Invalid;
		    }
		    else if (foundAdvisory)
		    {
			    ValidationState = OrderLineValidationState.Warning;
		    }

            return validationResult;
	    }
    }
}
