using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;

namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// Field validation for extended information screens.
	/// </summary>
	public interface IEisManager
	{
		IEisFieldValidatorEngine CreateValidatorEngine(EisFieldDefinition definition);
	}
}
