/*
 * Keys naming the values a credit card response can carry.
 */
namespace IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard
{
	public enum ResponseKeyElementType
	{
		TransactionSetupId,
		LastFourDigits,
		PaymentAccountId
	}
}
