/*
 * Holds one parsed gateway reply: a numeric ExpressResponseCode, its message, and a map of extra
 * values keyed by ResponseKeyElementType. Success means a code of exactly 0.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard;

namespace IxreVio.MobileCore.ViewModels.CreditCard.ElementPS
{
    public class ElementPsResponse : ICreditCardResponse
    {
        public ElementPsResponse()
        {
            // Starts at -1 so that a response nothing was parsed into reports IsSuccess as false.
            ExpressResponseCode = -1;
            Message = string.Empty;
            KeyElements = new Dictionary<ResponseKeyElementType, string>();
        }

        public ElementPsResponse(string message, int responseCode) : this()
        {
            Message = message;
            ExpressResponseCode = responseCode;
        }

        public int ExpressResponseCode { get; set; }
        public Dictionary<ResponseKeyElementType, string> KeyElements { get; set; }
        public string Message { get; set; }

        public bool IsSuccess()
        {
            var success = ExpressResponseCode == 0;
            return success;
        }
    }
}
