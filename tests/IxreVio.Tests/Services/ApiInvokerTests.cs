/*
 * Tests how ApiInvoker.ExecuteApiAction turns acknowledgements, a missing network and thrown
 * exceptions into Result values and broadcasts. It also tests when a TimedAction is due. The test
 * class acts as the invoker's IConnectivity itself, so a test controls the network by setting
 * IsConnected. A TestMessages listener on the same messenger records what is broadcast. The
 * timed-action tests pass fixed times to ShouldExecute and set LastExecution and IsRunning
 * directly.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using IxreVio.MobileCore.ApiInvoker;
using IxreVio.MobileCore.ApiInvoker.Contracts;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Connectivity;
using IxreVio.MobileCore.MessengerService.Messenger;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Exceptions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.Models.Timer;
using IxreVio.MobileCore.Timer;
using Refit;
using Xunit;

namespace IxreVio.Tests.Services
{
	public class ApiInvokerTests : IConnectivity
	{
		/// <summary>
		/// This failure text is passed to the invoker and expected back in the results of unhandled
		/// failures.
		/// </summary>
		private const string FAILURE = "Search failed";
		private readonly TestMessages mMessages = new TestMessages();
		private readonly ApiInvoker mInvoker;

		/// <summary>
		/// Each test gets a new instance, so this starts true, and only the no-network test sets it
		/// to false.
		/// </summary>
		public bool IsConnected { get; private set; } = true;

		public ApiInvokerTests()
		{
			var messenger = new MobileCoreMessenger();
			mMessages.Listen(messenger);
			mInvoker = new ApiInvoker(this, messenger);
		}

		/// <summary>
		/// The exception is thrown when the delegate runs, not when it is built, so it surfaces
		/// inside ExecuteApiAction.
		/// </summary>
		private static Func<Task<Result>> _Throws(Exception exception) => () => throw exception;

		/// <summary>
		/// Builds a Refit ApiException from a real response. The reason phrase "Token expired" is
		/// what the 401 test expects to see broadcast.
		/// </summary>
		private static Task<ApiException> _ApiException(HttpStatusCode status, string content) =>
			ApiException.Create(new HttpRequestMessage(HttpMethod.Post, "http://127.0.0.1/account/v1/search"), HttpMethod.Post,
				new HttpResponseMessage(status) { Content = new StringContent(content), ReasonPhrase = "Token expired" }, new RefitSettings());

		/// <summary>
		/// Every answer carries Value 7, so a success can be checked for passing the value through.
		/// </summary>
		private Task<Result<int>> _Answer(AcknowledgeType type, string message) =>
			mInvoker.ExecuteApiAction<int>(() => Task.FromResult(new ApiResult<int> { AcknowledgeType = type, Message = message, Value = 7 }), null, FAILURE);

		[Fact]
		public async Task TheAcknowledgeTypeDecidesSuccessAndTheErrorCode()
		{
			var success = await _Answer(AcknowledgeType.Success, null);
			Assert.Equal((true, 7), (success.Success, success.Value));
			var refused = await _Answer(AcknowledgeType.ValidateionFailure, "Tag already on file");
			Assert.Equal((false, ErrorCode.ApiValidationFailure, "Tag already on file"), (refused.Success, refused.ErrorCode, refused.Message));
			var failed = await _Answer(AcknowledgeType.Failure, "Server error");
			Assert.Equal((false, ErrorCode.ApiFailure, "Server error"), (failed.Success, failed.ErrorCode, failed.Message));
		}

		[Fact]
		public async Task WithoutANetworkNothingIsCalled()
		{
			IsConnected = false;
			var called = false;
			// With no network, the action never runs and the result is NoConnectivity.
			var result = await mInvoker.ExecuteApiAction(() => { called = true; return Task.FromResult(Result.Succeed()); });
			Assert.False(called);
			Assert.Equal((false, ErrorCode.NoConnectivity), (result.Success, result.ErrorCode));
		}

		[Fact]
		public async Task A401IsBroadcastAndNeverReachesTheHandler()
		{
			var handled = false;
			// The invoker handles a 401 itself: it never calls the handler, returns
			// AuthorizationFailure and broadcasts an AuthorizationMessage whose data is the
			// response's reason phrase.
			var result = await mInvoker.ExecuteApiAction(_Throws(await _ApiException(HttpStatusCode.Unauthorized, "{}")),
				exception => { handled = true; return Result.Succeed(); }, FAILURE);
			Assert.False(handled);
			Assert.Equal((false, ErrorCode.AuthorizationFailure), (result.Success, result.ErrorCode));
			Assert.Equal("Token expired", Assert.Single(mMessages.Of<AuthorizationMessage>()).Data);
		}

		[Fact]
		public async Task OtherApiErrorsReachTheHandlerWithTheResponse_WithoutOneTheyAreUnknown()
		{
			var badRequest = await _ApiException(HttpStatusCode.BadRequest, "{\"Message\":\"No such customer\"}");
			ApiInvokerException seen = null;
			// For other API errors, the handler's result becomes the final result. The exception
			// it receives carries the status, the response body and the failure text as
			// WebExceptionMessage.
			var handled = await mInvoker.ExecuteApiAction(_Throws(badRequest), exception => { seen = exception; return Result.Fail(ErrorCode.ApiFailure, "handled"); }, FAILURE);
			Assert.Equal("handled", handled.Message);
			Assert.Equal((HttpStatusCode.BadRequest, "{\"Message\":\"No such customer\"}", FAILURE), (seen.StatusCode, seen.Content, seen.WebExceptionMessage));

			// Without a handler, the same 400 becomes Unknown with just the failure text, and no
			// authorization message is broadcast.
			var unhandled = await mInvoker.ExecuteApiAction(_Throws(badRequest), failureMessage: FAILURE);
			Assert.Equal((false, ErrorCode.Unknown, FAILURE), (unhandled.Success, unhandled.ErrorCode, unhandled.Message));
			Assert.Empty(mMessages.Of<AuthorizationMessage>());
		}

		[Fact]
		public async Task NetworkFormatAggregateAndOtherErrorsBecomeFailedResults()
		{
			// A web error, a request error, a cancelled task and a format error all map to
			// OtherConnectivityIssue with the failure text.
			foreach (var exception in new Exception[] { new WebException("down"), new ApiRequestException(new HttpRequestMessage(), HttpMethod.Post, new RefitSettings(), new HttpRequestException("refused")), new TaskCanceledException(), new FormatException() })
			{
				var result = await mInvoker.ExecuteApiAction(_Throws(exception), failureMessage: FAILURE);
				Assert.Equal((false, ErrorCode.OtherConnectivityIssue, FAILURE), (result.Success, result.ErrorCode, result.Message));
			}

			// The aggregate holds a nested aggregate. Both inner messages appear after the failure
			// text, so the nesting is flattened into the message.
			var aggregate = await mInvoker.ExecuteApiAction(_Throws(new AggregateException(new Exception("first"), new AggregateException(new Exception("second")))), failureMessage: FAILURE);
			Assert.Equal(ErrorCode.AggregateException, aggregate.ErrorCode);
			Assert.StartsWith(FAILURE, aggregate.Message);
			Assert.Contains("first", aggregate.Message);
			Assert.Contains("second", aggregate.Message);

			// An OperationFailedException keeps its own code and message instead of the failure
			// text.
			var operation = await mInvoker.ExecuteApiAction(_Throws(new OperationFailedException(ErrorCode.LoginFailure, "Account locked")), failureMessage: FAILURE);
			Assert.Equal((ErrorCode.LoginFailure, "Account locked"), (operation.ErrorCode, operation.Message));

			// Any other exception becomes Unknown, with the failure text followed by the
			// exception's message.
			var other = await mInvoker.ExecuteApiAction(_Throws(new InvalidOperationException("boom")), failureMessage: FAILURE);
			Assert.Equal(ErrorCode.Unknown, other.ErrorCode);
			Assert.StartsWith(FAILURE, other.Message);
			Assert.Contains("boom", other.Message);
		}
	}

	/// <summary>
	/// The TimedAction constructor arguments used here are the type, the work, the check, whether
	/// it is running, and the interval.
	/// </summary>
	public class TimedActionTests
	{
		private static Task<Result> _Work() => Task.FromResult(Result.Succeed());

		[Fact]
		public void ARunningActionRunsAtOnceThenOncePerInterval()
		{
			// A fixed time makes the interval arithmetic exact.
			var nine = new DateTime(2025, 6, 2, 9, 0, 0);
			var action = new TimedAction(TimedActionType.Registration, _Work, () => true, true, TimeSpan.FromMinutes(10));
			// Before any LastExecution is recorded, a running action whose check passes is due at
			// once.
			Assert.True(action.ShouldExecute(nine));
			action.LastExecution = nine;
			// Five minutes after 9:00 is inside the 10-minute interval, so it is not due. At
			// exactly 10 minutes it is due, so the boundary counts as due.
			Assert.False(action.ShouldExecute(nine.AddMinutes(5)));
			Assert.True(action.ShouldExecute(nine.AddMinutes(10)));
		}

		[Fact]
		public void AStoppedActionNeverAsksItsCheck_ARunningOneRunsOnlyWhenTheCheckPasses()
		{
			var asked = 0;
			// The check counts its calls and always says no. The action starts stopped, with a
			// zero interval.
			var action = new TimedAction(TimedActionType.Registration, _Work, () => { asked++; return false; }, false, TimeSpan.Zero);
			Assert.False(action.ShouldExecute(DateTime.Now));
			Assert.Equal(0, asked);
			action.IsRunning = true;
			// Once the action is running, the check is asked once and its false answer decides.
			Assert.False(action.ShouldExecute(DateTime.Now));
			Assert.Equal(1, asked);
		}

		[Fact]
		public void AnUpdateTakesTheNewWorkAndRunsAgain_ButKeepsWhetherItRuns()
		{
			// LastExecution is set to now, so the action can only become due again through the
			// reset that Update performs.
			var action = new TimedAction(TimedActionType.Registration, _Work, () => false, false, TimeSpan.FromMinutes(10))
			{
				LastExecution = DateTime.Now
			};
			Func<Task<Result>> newWork = () => Task.FromResult(Result.Fail(ErrorCode.Unknown, "new"));
			// Update takes the new work and interval and resets LastExecution to
			// DateTime.MinValue, but it ignores the new action's running flag.
			action.Update(new TimedAction(TimedActionType.Registration, newWork, () => true, true, TimeSpan.FromMinutes(1)));
			Assert.Same(newWork, action.Action);
			Assert.Equal(TimeSpan.FromMinutes(1), action.ExecutionInterval);
			Assert.Equal(DateTime.MinValue, action.LastExecution);
			Assert.False(action.IsRunning);
			action.IsRunning = true;
			// After being marked running, the action is due at once because LastExecution is
			// MinValue and the new check passes.
			Assert.True(action.ShouldExecute(DateTime.Now));
		}
	}
}
