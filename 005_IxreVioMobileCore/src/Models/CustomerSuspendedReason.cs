/*
 * Records who suspended a customer and why, with a suspension level, a reason id and optional
 * inactivation details.
 */
using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models
{
    public class CustomerSuspendedReason
    {
        public Guid CustomerId { get; set; }
        public string Description { get; set; }
        public string InactivatedBy { get; set; }
        /// <summary>
        /// InactiveDate may be null, but SuspendedOn always has a value and defaults to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? InactiveDate { get; set; }
        public string InactiveReason { get; set; }
        public string SuspendedBy { get; set; }
        public DateTime SuspendedOn { get; set; }
        public CustomerSuspensionLevel SuspensionLevel { get; set; }
        public Guid SuspensionReasonId { get; set; }
    }
}
