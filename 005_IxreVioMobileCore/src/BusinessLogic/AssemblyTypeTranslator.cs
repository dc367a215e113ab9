/*
 * Converts an integer to AssemblyType by calling the inherited two-argument Translate with
 * AssemblyType.Regular as the second argument.
 */
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.BusinessLogic
{
	public class AssemblyTypeTranslator : EnumTranslator<AssemblyType>
	{
		public AssemblyType Translate(int valueToTranslate)
		{
			return Translate(valueToTranslate, AssemblyType.Regular);
		}
	}
}
