/*
 * Carries a credit card transaction and its merchant type together as one page payload.
 */
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.ViewModels
{
	public class CreditCardPagePayload
	{
		public CreditCardTransaction CreditCardTransaction { get; set; }

		public MerchantType MerchantType { get; set; }
	}
}
