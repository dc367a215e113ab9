using System;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard
{
	/// <summary>
	/// Single point of access to hold the eCharge transaction setup necessary to get de-tokenized TMS data.
	/// </summary>
	public class ElementPsTransactionSetup
	{
		/// <summary>
		/// CreateSerializer takes this credential, and the factory notes it is only needed for
		/// pre-authorization requests.
		/// </summary>
		public CreditCardMerchantCredential CreditCardMerchantCredential { get; set; }

		/// <summary>
		/// Get the credit card URL.
		/// </summary>
		public Func<CreditCardUrlType, string> CreditCardUrl { get; set; }

		/// <summary>
		/// The TransactionSetupID for this request.
		/// </summary>
		public string TransactionSetupId { get; set; }
	}
}
