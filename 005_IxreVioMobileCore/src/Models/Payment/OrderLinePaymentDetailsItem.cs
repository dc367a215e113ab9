/*
 * Builds the display text for one order line in a payment details view from its quantity,
 * backorder and price fields.
 */
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.Models.Payment
{
    public class OrderLinePaymentDetailsItem
    {
        #region Private Fields

        private string mDescription;

        #endregion Private Fields

        #region Public Properties

        public int DecimalsInPrice { get; set; }

        public string Description
        {
            // For a component, the quantity text from QuantityUnitPrice is appended after four
            // spaces; any other line shows the plain description.
            get => (!IsComponent)
                ? mDescription
                : mDescription + "    " + QuantityUnitPrice;

            set => mDescription = value;
        }

        public bool IsComponent { get; set; }

        public bool IsIndustrialOrder { get; set; }

        public bool IsValidLineItem => true;

        public string OrderLineQuantity { get; set; }

        public string OrderLineQuantityBackorder { get; set; }

        public decimal Owed { get; set; }

        public decimal Price { get; set; }

        public string QuantityUnitPrice
        {
            get
            {
                // Only an industrial line that is not a component shows the price. With quantity
                // "2", that gives "Ship Qty: 2@" followed by the formatted price. A component, or
                // a non-industrial line, gives just "Ship Qty: 2".
                var message = (IsComponent || !IsIndustrialOrder)
                    ? "Ship Qty: " + OrderLineQuantity
                    : "Ship Qty: " + OrderLineQuantity + "@" + Price.ToFormattedPrice(DecimalsInPrice);
                if (!string.IsNullOrWhiteSpace(OrderLineQuantityBackorder))
                {
                    // Components keep the backorder text on the same line, and other lines put it
                    // on a new line. For example, a non-component with backorder "1" gives "Ship
                    // Qty: 2\nB/O Qty: 1". Backorder text is skipped when it is empty or
                    // whitespace.
                    var separator = (IsComponent) ? "  " : "\n";
                    message += separator + "B/O Qty: " + OrderLineQuantityBackorder;
                }
                return message;
            }
        }

        public decimal Tax { get; set; }

        #endregion Public Properties
    }
}
