/*
 * Contract for running a card transaction setup and returning its response.
 */
namespace IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard
{
	public interface ICreditCardProcessor
	{
		ICreditCardResponse ExecuteTransactionSetup();
	}
}
