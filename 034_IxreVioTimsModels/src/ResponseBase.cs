/*
 * Common response fields: acknowledgement status, plus exception and message text.
 */
namespace IxreVio.Tims.Models
{
	public class ResponseBase
	{
		public AcknowledgeType Acknowledge { get; set; }
		public string ExceptionMessage { get; set; }
		public string Message { get; set; }
	}
}
