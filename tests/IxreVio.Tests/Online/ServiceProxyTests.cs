/*
 * Tests how a notes request through the account proxy turns the service's HTTP answers into Result
 * values. The service is an HttpStub. The constructor sets its URL, the service version and a
 * token, so no sign-in is needed. _RetrieveNotes sets the stub's status and body before each call.
 * Successful answers carry an acknowledgement envelope, while 400 and 404 answers carry a body
 * with a Message field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;
using Newtonsoft.Json;
using Xunit;
using AcknowledgeType = IxreVio.MobileCore.Core.AcknowledgeType;

namespace IxreVio.Tests.Online
{
	/// <summary>The account proxy through the app's mobile service factory and adapter, the service answered by a test handler.</summary>
	public class ServiceProxyResultTests : IDisposable
	{
		private readonly HttpStub mService = new HttpStub();
		private readonly TestApp mApp = new TestApp();

		public ServiceProxyResultTests()
		{
			mApp.LocalSettings.MobileEndpoint = mService.Url;
			mApp.LocalSettings.TimsMobileServiceVersion = TimsMobileServiceVersion.Version1_0_0_0;
			// This token comes back on each request as "Bearer header.payload.signature".
			mApp.LocalSettings.AuthorizationToken = "header.payload.signature";
		}

		public void Dispose() => mService.Dispose();

		private Task<Result<List<Note>>> _RetrieveNotes(int status, string body)
		{
			// Each call replaces the stub's answer, so every request in a test gets the answer set
			// just before it.
			mService.Answer = (path, request) => (status, body);
			return mApp.Get<IAccountsServiceProxy>().RetrieveNotes(new CustomerNoteRequest { CustomerId = new Guid("10000000-0000-0000-0000-000000000001") });
		}

		/// <summary>
		/// Builds the acknowledgement envelope as JSON with AcknowledgeType, Message and Value
		/// fields.
		/// </summary>
		private static string _Answer(AcknowledgeType type, string message, object value = null) =>
			JsonConvert.SerializeObject(new { AcknowledgeType = type, Message = message, Value = value });

		[Fact]
		public async Task TheServicesAnswerBecomesTheResult()
		{
			var found = await _RetrieveNotes(200, _Answer(AcknowledgeType.Success, null, new[] { new { Text = "Call before delivery" } }));
			Assert.True(found.Success, found.Message);
			Assert.Equal("Call before delivery", Assert.Single(found.Value).Text);
			// Single holds because only one request has been made at this point.
			var (path, body, authorization) = mService.Requests.Single();
			Assert.Equal(("/account/v1/note/retrieve", "Bearer header.payload.signature"), (path, authorization));
			Assert.Contains("10000000-0000-0000-0000-000000000001", body);

			var failed = await _RetrieveNotes(200, _Answer(AcknowledgeType.Failure, "Customer is on credit hold"));
			Assert.Equal((false, ErrorCode.ApiFailure, "Customer is on credit hold"), (failed.Success, failed.ErrorCode, failed.Message));
			var refused = await _RetrieveNotes(200, _Answer(AcknowledgeType.ValidateionFailure, "Customer not on file"));
			Assert.Equal((false, ErrorCode.ApiValidationFailure, "Customer not on file"), (refused.Success, refused.ErrorCode, refused.Message));
		}

		[Fact]
		public async Task ABadRequestIsAnEmptyListALockedOrderOrTheServersMessage()
		{
			// A 400 whose message is "Expression list contains no elements." is treated as success
			// with an empty list.
			var none = await _RetrieveNotes(400, "{\"Message\":\"Expression list contains no elements.\"}");
			Assert.True(none.Success);
			Assert.Empty(none.Value);

			// A 400 about locking an order gives the fixed text "Order is currently locked" and
			// still a non-null Value.
			var locked = await _RetrieveNotes(400, "{\"Message\":\"Error locking order 500123 for jsmith\"}");
			Assert.Equal((false, "Order is currently locked"), (locked.Success, locked.Message));
			Assert.NotNull(locked.Value);

			// The JSON holds the escaped text \r\n literally. The expected message turns it into
			// real line breaks after the prefix "Unknown HttpStatusCode of BadRequest" and a line
			// break.
			var other = await _RetrieveNotes(400, "{\"Message\":\"Customer not on file.\\\\r\\\\nCall the office.\"}");
			Assert.False(other.Success);
			Assert.StartsWith("Unknown HttpStatusCode of BadRequest", other.Message);
			Assert.EndsWith("\r\nCustomer not on file.\r\nCall the office.", other.Message);

			var missing = await _RetrieveNotes(404, "{\"Message\":\"No route\"}");
			// A 404 becomes "Not found error: ", then the proxy's failure text "Get notes failed",
			// a line break and the server's message.
			Assert.Equal((false, "Not found error: Get notes failed\r\nNo route"), (missing.Success, missing.Message));
		}
	}
}
