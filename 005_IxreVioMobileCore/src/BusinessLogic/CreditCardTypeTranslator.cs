/*
 * Converts a card-type string to CreditCardType. The codes "MC" and "AMEX" are checked first, and
 * any other string goes to the inherited Translate with Unknown as the second argument.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.BusinessLogic
{
	public class CreditCardTypeTranslator : EnumTranslator<CreditCardType>
	{
		public CreditCardType Translate(string valueToTranslate)
		{
			CreditCardType creditCardType = CreditCardType.Unknown;

			// Matches trims both strings and ignores case, so " amex " also gives AmericanExpress,
			// and a null input is compared as an empty string instead of throwing.
			if (valueToTranslate.Matches("MC"))
			{
				creditCardType = CreditCardType.Mastercard;
			}
			else if (valueToTranslate.Matches("AMEX"))
			{
				creditCardType = CreditCardType.AmericanExpress;
			}
			else
			{
				creditCardType = Translate(valueToTranslate, CreditCardType.Unknown);
			}

			return creditCardType;
		}
	}
}
