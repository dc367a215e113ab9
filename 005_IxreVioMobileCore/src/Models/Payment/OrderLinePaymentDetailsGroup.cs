/*
 * Groups payment detail items under a header.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxreVio.MobileCore.Models.Payment
{
    public class OrderLinePaymentDetailsGroup
    {
        #region Properties

        /// <summary>
        /// This is false when the list is null or empty. Each item's IsValidLineItem returns true,
        /// so any non-empty list gives true.
        /// </summary>
        public bool HasAtLeastOneValidLineItem => OrderLinePaymentDetailsItems?.Any(item => item.IsValidLineItem) ?? false;

        public string Header { get; set; }

        public List<OrderLinePaymentDetailsItem> OrderLinePaymentDetailsItems { get; set; }

        #endregion Properties
    }
}
