/*
 * Converts an integer to CreditCardStatusType by calling the inherited two-argument Translate with
 * CreditCardStatusType.Obsolete as its second argument.
 */
using System;
using IxreVio.MobileCore.Models;

namespace IxreVio.MobileCore.BusinessLogic
{
	public class CreditCardStatusTypeTranslator : EnumTranslator<CreditCardStatusType>
	{
		public CreditCardStatusType Translate(int valueToTranslate)
		{
			return Translate(valueToTranslate, CreditCardStatusType.Obsolete);
		}
	}
}
