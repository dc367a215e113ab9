/*
 * User-facing error text constants, plus builders that tailor the no-connectivity message. Each
 * builder works by string replacement on NoConnectivityMessage: it inserts extra sentences in
 * front of the word "Please", or extends the phrase after "network". Rewording that constant
 * therefore changes every built message, and a builder silently leaves the text as it is if its
 * search word is missing.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models
{
    public static class ErrorMessages
    {
        #region Constants
        public const string AggregateExceptionCaught = "Caught aggregated exceptions:";
        public const string AuthorizationFailure = "Authorization is no longer valid";
        public const string GeneralExceptionCaught = "Caught general exception:";
        public const string InvalidCredentials = "Invalid username and/or\npassword";
        #endregion

        public const string NoConnectivityMessage = "Unable to connect to the network. Please connect to a wireless network and try again.";
        public const string OrderCouldNotBeCreatedMessage = "Order could not be created and prices cannot be updated from TIMS. Payment method must be charge to continue.";
        public const string UnableToRetrieveConfigurationData = "Unable to retrieve configuration data from the server";

        #region Public Methods
        public static string BuildNoConnectityMessageForCustomerOrder(string customer, OrderType orderType)
        {
            string message = string.Empty;

            // Future and Warehouse orders get their own wording. Every other OrderType falls to
            // the deliver-now sentence.
            if (orderType == OrderType.Future)
            {
                // For customer "1001", the second sentence becomes "A network connection is
                // required to create a future order for customer 1001. Please connect to a
                // wireless network and try again."
                message = NoConnectivityMessage.Replace("Please", $"A network connection is required to create a future order for customer {customer}. Please");
            }
            else if (orderType == OrderType.Warehouse)
            {
                message = NoConnectivityMessage.Replace("Please", $"A network connection is required to create a warehouse transfer for customer {customer}. Please");
            }
            else
            {
                message = NoConnectivityMessage.Replace("Please", $"A network connection is required to create an order to deliver now for customer {customer}. Please");
            }

            return message;
        }

        public static string BuildNoConnectivityMessagePriceUpdate(string paymentMethod)
        {
            // The payment method is inserted as given, for example "charge" yields "Payment method
            // must be charge to continue."
            return NoConnectivityMessage.Replace("Please", $"Prices cannot be updated from TIMS. Payment method must be {paymentMethod} to continue. Please");
        }

        public static string BuildNoConnectivityMessageValidate(string expression)
        {
            // Replace acts on both occurrences of "network". For "address" the result reads
            // "...connect to the network to validate the address. Please connect to a wireless
            // network to validate the address and try again."
            return NoConnectivityMessage.Replace("network", "network to validate the " + expression);
        }
        #endregion
    }
}
