/*
 * Converts an integer to CreditCardDataSourceType by calling the inherited two-argument Translate
 * with CreditCardDataSourceType.ManualInput as its second argument.
 */
using IxreVio.MobileCore.Models;

namespace IxreVio.MobileCore.BusinessLogic
{
	public class CreditCardDataSourceTypeTranslator : EnumTranslator<CreditCardDataSourceType>
	{
		public CreditCardDataSourceType Translate(int valueToTranslate)
		{
			return Translate(valueToTranslate, CreditCardDataSourceType.ManualInput);
		}
	}
}
