/*
 * Response contract with a message, values keyed by ResponseKeyElementType, and a success check.
 */
using System.Collections.Generic;

namespace IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard
{
	public interface ICreditCardResponse
	{
		Dictionary<ResponseKeyElementType, string> KeyElements { get; set; }

		string Message { get; set; }
		
		bool IsSuccess();
	}
}
