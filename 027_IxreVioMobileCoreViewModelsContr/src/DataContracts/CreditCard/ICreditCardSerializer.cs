using System.Xml.Linq;

namespace IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard
{
	public interface ICreditCardSerializer
	{
		/// <summary>
		/// The request type tells the serializer which kind of response text it is parsing.
		/// </summary>
		ICreditCardResponse ParseResponse(CreditCardRequestType requestType, string response);

		/// <summary>
		/// Serializes the request into an XElement.
		/// </summary>
		/// <param name="requestType">Indicates if this is an initial transaction setup request or a second trip pre-authorization request.</param>
		XElement SerializeRequest(CreditCardRequestType requestType);
	}
}
