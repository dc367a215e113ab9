using IxreVio.MobileCore.Models;

namespace IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard
{
	public interface ICreditCardFactory
	{
		/// <summary>
		/// Builds a processor from the setup's credential, URL lookup and transaction setup id.
		/// </summary>
		ICreditCardProcessor CreateProcessor(ElementPsTransactionSetup elementPsTransactionSetup);

		/// <summary>
		/// Create an <see cref="ICreditCardSerializer"/>
		/// </summary>
		/// <remarks>The credit card merchant credential is only needed when the request type is pre-authorization.</remarks>
		ICreditCardSerializer CreateSerializer(CreditCardMerchantCredential merchantCredential);
	}
}
