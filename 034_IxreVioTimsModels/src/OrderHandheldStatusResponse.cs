/*
 * Result of a handheld status update for one order, with success, lock state and an error message.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class OrderHandheldStatusResponse
    {
        public string ExceptionMessage { get; set; }

        public bool IsOrderLocked { get; set; }

        public bool IsSuccess { get; set; }

        public Guid OrderId { get; set; }

    }
}
