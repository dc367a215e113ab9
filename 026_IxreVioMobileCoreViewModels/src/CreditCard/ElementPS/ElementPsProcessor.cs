using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard;

namespace IxreVio.MobileCore.ViewModels.CreditCard.ElementPS
{
    public class ElementPsProcessor : BaseCreditCardProcessor
    {
        /// <summary>
        /// Turns a URL type into the address to send to, so the processor never holds a fixed
        /// address.
        /// </summary>
        private readonly Func<CreditCardUrlType, string> mCreditCardUrl;
        private readonly ICreditCardSerializer mSerializer;

        public ElementPsProcessor(ElementPsTransactionSetup elementPsTransactionSetup)
        {
            mSerializer = new ElementPsSerializer(elementPsTransactionSetup.CreditCardMerchantCredential);
            mCreditCardUrl = elementPsTransactionSetup.CreditCardUrl;
        }

        public override ICreditCardResponse ExecuteTransactionSetup()
        {
            return ProcessResponseMethod(() =>
                {
                    var request = mSerializer.SerializeRequest(CreditCardRequestType.TransactionSetupRequest);
                    // Sends to the address for the Transactional URL type. Reading Result blocks the
                    // calling thread until the send finishes; running it on the thread pool keeps
                    // the await from needing the caller's context.
                    var task = Task.Run(async () => await Transmit(request,mCreditCardUrl(CreditCardUrlType.Transactional)));
                    return mSerializer.ParseResponse(CreditCardRequestType.TransactionSetupRequest, task.Result);
                });
        }
    }
}
