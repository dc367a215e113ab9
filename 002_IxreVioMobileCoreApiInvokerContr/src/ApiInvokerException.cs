/*
 * Holds the details of a failed HTTP call as plain settable properties: status, reason phrase,
 * headers, body text, extra data and a network error message.
 */
using System.Net;
using System.Net.Http.Headers;

namespace IxreVio.MobileCore.ApiInvoker.Contracts
{
	public class ApiInvokerException
	{
		public string Content { get; set; }
		public HttpContentHeaders ContentHeaders { get; set; }
		public object Data { get; set; }
		public bool HasContent { get; set; }
		public string ReasonPhrase { get; set; }
		public HttpResponseHeaders ResponseHeaders { get; set; }
		public HttpStatusCode StatusCode { get; set; }
		public string WebExceptionMessage { get; set; }
	}
}
