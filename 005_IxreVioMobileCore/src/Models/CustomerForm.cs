namespace IxreVio.MobileCore.Models
{
    /// <summary>
    /// Each member notes the back office field code it maps to.
    /// </summary>
    public class CustomerForm
    {
        /// <summary>
        ///     PSB004 | AttentionTo
        /// </summary>
        /// <value>
        ///     The attention to.
        /// </value>
        public string AttentionTo { get; set; }

        /// <summary>
        ///     PSA001 | CustomerCode
        /// </summary>
        /// <value>
        ///     The customer code.
        /// </value>
        public string CustomerCode { get; set; }

        /// <summary>
        ///     PUS002 | DoNotSend
        /// </summary>
        /// <value>
        ///     if set to <c>true</c> [do not send].
        /// </value>
        public bool DoNotSend { get; set; }

        /// <summary>
        ///     PSA171 | EmailOrdConf
        /// </summary>
        /// <value>
        ///     if set to <c>true</c> [email order confirmation].
        /// </value>
        public bool EmailOrderConfirmation { get; set; }

        /// <summary>
        ///     PSA088 | FaxOrdConf
        /// </summary>
        /// <value>
        ///     if set to <c>true</c> [fax order confirmation].
        /// </value>
        public bool FaxOrderConfirmation { get; set; }

        /// <summary>
        ///     PSA049 | FormName
        /// </summary>
        /// <value>
        ///     The name of the form.
        /// </value>
        public decimal FormName { get; set; }

        /// <summary>
        ///     PSB018 | OrderConfirmationEmail
        /// </summary>
        /// <value>
        ///     The order confirmation email.
        /// </value>
        public string OrderConfirmationEmail { get; set; }

        /// <summary>
        ///     PSB017 | OrderConfirmationFax
        /// </summary>
        /// <value>
        ///     The order confirmation fax.
        /// </value>
        public decimal OrderConfirmationFax { get; set; }

        /// <summary>
        ///     PUS001 | Outsourced
        /// </summary>
        /// <value>
        ///     if set to <c>true</c> [outsourced].
        /// </value>
        public bool Outsourced { get; set; }

        /// <summary>
        ///     PUS003 | Print
        /// </summary>
        /// <value>
        ///     if set to <c>true</c> [print].
        /// </value>
        public bool Print { get; set; }
    }
}
