/*
 * Hands out ElementPs implementations for the ICreditCardFactory contract: CreateProcessor wraps
 * the transaction setup in a new ElementPsProcessor, and CreateSerializer builds a new
 * ElementPsSerializer from the merchant credential, so each call returns a fresh instance.
 */
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard;
using IxreVio.MobileCore.ViewModels.CreditCard.ElementPS;

namespace IxreVio.MobileCore.ViewModels.CreditCard
{
    public class CreditCardFactory : ICreditCardFactory
    {
        public ICreditCardProcessor CreateProcessor(ElementPsTransactionSetup elementPsTransactionSetup)
        {
            return new ElementPsProcessor(elementPsTransactionSetup);
        }

        public ICreditCardSerializer CreateSerializer(Models.CreditCardMerchantCredential merchantCredential)
        {
            return new ElementPsSerializer(merchantCredential);
        }
    }
}
