/*
 * Request that applies one handheld status to every order id in the array.
 */
using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class OrderHandheldStatusUpdateRequest
    {
        public HandheldOrderStatus HandheldStatus { get; set; }

        public Guid[] OrderIds { get; set; }
    }
}
