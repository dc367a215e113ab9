/*
 * Selects which credit card request a serializer builds or parses.
 */
namespace IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard
{
	public enum CreditCardRequestType
	{
		TransactionSetupRequest,
		PaymentAccountCreate
	}
}
