/*
 * Plain data holder for a credit card pre-authorization result, with no logic; any property may be
 * left unset or null.
 */
namespace IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard
{
	public class CreditCardPreAuthorizationResponse
	{
		public string AuthorizationCode { get; set; }

		public string CardNumber { get; set; }

		public string CardType { get; set; }

		public bool IsValid { get; set; }

		public string ResponseMessage { get; set; }

		public string TransactionRoutingIdentifier { get; set; }
	}
}
