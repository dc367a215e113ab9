/*
 * Runs remote API calls so that each one returns a Result carrying an ErrorCode instead of
 * throwing. Every overload checks connectivity first and returns NoConnectivity without invoking
 * the delegate when offline. An HTTP 401 ApiException sends an AuthorizationMessage through the
 * messenger and yields AuthorizationFailure. Any other ApiException goes to the caller's handler
 * as an ApiInvokerException, or becomes ErrorCode.Unknown. Network, cancellation and format errors
 * become OtherConnectivityIssue, and remaining exceptions get messages built by ApiInvokerHelper.
 * The AsyncLock overloads wrap the unlocked ones, so calls sharing one lock run one at a time.
 */
namespace IxreVio.MobileCore.ApiInvoker
{
	using System;
	using System.Net;
	using System.Threading.Tasks;
	using Contracts;
	using Core;
	using MobileCore.Models.Enums;
	using Models.Exceptions;
	using Models.Messages;
	using Nito.AsyncEx;
	using Refit;

	public class ApiInvoker : IApiInvoker
	{
#region Declarations

		/// <summary>
		/// Read before every call, inside the try, so an exception thrown while reading it is
		/// mapped like any other failure.
		/// </summary>
		private readonly Interfaces.Connectivity.IConnectivity mConnectivity;
		/// <summary>
		/// Notified on every 401 in every overload, before the AuthorizationFailure result is
		/// returned.
		/// </summary>
		private readonly MessengerService.Contracts.IMessengerService mMessengerService;

#endregion

		/// <summary>
		/// Neither argument is checked here; a null connectivity instance would surface later,
		/// inside each call's try, as ErrorCode.Unknown.
		/// </summary>
		public ApiInvoker(Interfaces.Connectivity.IConnectivity connectivity, MessengerService.Contracts.IMessengerService messengerService)
		{
			mConnectivity = connectivity;
			mMessengerService = messengerService;
		}
		/// <summary>
		/// For calls whose payload carries an acknowledge type; ValidateionFailure maps to ErrorCode.ApiValidationFailure and
		/// other non-success types map to ErrorCode.ApiFailure.
		/// </summary>
		public async Task<Result<TResultType>> ExecuteApiAction<TResultType>(
			Func<Task<ApiResult<TResultType>>> execute, 
			Func<ApiInvokerException, Result<TResultType>> apiExceptionHandler, 
			string failureMessage)
		{
			try
			{
				if (!mConnectivity.IsConnected)
				{
					return Result<TResultType>.Fail(ErrorCode.NoConnectivity, "Unable to connect to the network. Please connect to a wireless network and try again.");
				}

				// ConfigureAwait(false) means the rest of the method may continue off the caller's
				// synchronization context.
				var apiResult = await execute.Invoke().ConfigureAwait(false);
				// Only AcknowledgeType.Success counts as success; every other value falls through
				// to the failure result below.
				if (apiResult.AcknowledgeType == AcknowledgeType.Success)
				{
					return new Result<TResultType>
					{
						Success = true,
						Value = apiResult.Value
					};
				}

				// Value is copied even on failure, so callers can still inspect a payload returned
				// alongside a non-success acknowledgement.
				return new Result<TResultType>
				{
					Success = false,
					Message = apiResult.Message,
					ErrorCode = apiResult.AcknowledgeType == AcknowledgeType.ValidateionFailure
									? ErrorCode.ApiValidationFailure
									: ErrorCode.ApiFailure,
					Value = apiResult.Value
				};
			}
			catch (ApiException apiException)
			{
				// The 401 test comes before the handler, so a caller's handler never sees an
				// authorization failure.
				if (apiException.StatusCode == HttpStatusCode.Unauthorized)
				{
					// A null ReasonPhrase is sent as an empty string, so the message's Data is
					// never null.
					mMessengerService.Send(new AuthorizationMessage { Data = apiException.ReasonPhrase ?? "" });
					return Result<TResultType>.Fail(ErrorCode.AuthorizationFailure, "Authorization is no longer valid");
				}

				if (apiExceptionHandler != null)
				{
					// The handler's Result is returned unchanged; because it runs inside the catch
					// block, an exception it throws escapes this method.
					return apiExceptionHandler.Invoke(_ApiExceptionToApiInvokerException(apiException, failureMessage));
				}

				// Without a handler a non-401 API error is reduced to the caller's message with
				// ErrorCode.Unknown, dropping status and content.
				return Result<TResultType>.Fail(ErrorCode.Unknown, failureMessage);
			}
			// A network failure or timeout: a WebException on Android, an ApiRequestException from Refit on .NET.
			catch (Exception exception) when (exception is WebException || exception is ApiRequestException)
			{
				return Result<TResultType>.Fail(ErrorCode.OtherConnectivityIssue, failureMessage);
			}
			catch (TaskCanceledException)
			{
				// A cancelled or timed-out request is reported like a network failure, with the
				// caller's failureMessage.
				return Result<TResultType>.Fail(ErrorCode.OtherConnectivityIssue, failureMessage);
			}
			catch (FormatException)
			{
				// A FormatException raised during the call is also reported as a connectivity
				// issue rather than as Unknown.
				return Result<TResultType>.Fail(ErrorCode.OtherConnectivityIssue, failureMessage);
			}
			catch (AggregateException exception)
			{
				// The helper combines failureMessage with details of the aggregated exceptions.
				return Result<TResultType>.Fail(ErrorCode.AggregateException, ApiInvokerHelper.FormateAggregateExceptionMessage(failureMessage, exception));
			}
			catch (Exception exception)
			{
  				// Catch-all: apart from a throwing handler, this method reports every failure
  				// through a Result.
  				return Result<TResultType>.Fail(ErrorCode.Unknown, ApiInvokerHelper.FormateExceptionMessage(failureMessage, exception));
			}
		}
		/// <summary>
		/// For a plain payload there is no acknowledge type to inspect, so any value returned
		/// without an exception counts as success.
		/// </summary>
		public async Task<Result<TResultType>> ExecuteApiAction<TResultType>(
			Func<Task<TResultType>> execute, 
			Func<ApiInvokerException, Result<TResultType>> apiExceptionHandler, 
			string failureMessage)
		{
			try
			{
				if (!mConnectivity.IsConnected)
				{
					return Result<TResultType>.Fail(ErrorCode.NoConnectivity, "Unable to connect to the network. Please connect to a wireless network and try again.");
				}

				// Success is set before the await, but this object is only returned if execute
				// completes; if it throws, the object is discarded and a catch clause builds the
				// result instead.
				Result<TResultType> result  = new Result<TResultType> {Success = true};
				result.Value = await execute.Invoke().ConfigureAwait(false);
				return result;
			}
			catch (ApiException apiException)
			{
				if (apiException.StatusCode == HttpStatusCode.Unauthorized)
				{
					mMessengerService.Send(new AuthorizationMessage { Data = apiException.ReasonPhrase ?? "" });
					return Result<TResultType>.Fail(ErrorCode.AuthorizationFailure, "Authorization is no longer valid");
				}

				if (apiExceptionHandler != null)
				{
					return apiExceptionHandler.Invoke(_ApiExceptionToApiInvokerException(apiException, failureMessage));
				}

				return Result<TResultType>.Fail(ErrorCode.Unknown, failureMessage);
			}
			catch (Exception exception) when (exception is WebException || exception is ApiRequestException)
			{
				return Result<TResultType>.Fail(ErrorCode.OtherConnectivityIssue, failureMessage);
			}
			catch (TaskCanceledException)
			{
				return Result<TResultType>.Fail(ErrorCode.OtherConnectivityIssue, failureMessage);
			}
			catch (FormatException)
			{
				return Result<TResultType>.Fail(ErrorCode.OtherConnectivityIssue, failureMessage);
			}
			catch (AggregateException exception)
			{
				return Result<TResultType>.Fail(ErrorCode.AggregateException, ApiInvokerHelper.FormateAggregateExceptionMessage(failureMessage, exception));
			}
			catch (Exception exception)
			{
				return Result<TResultType>.Fail(ErrorCode.Unknown, ApiInvokerHelper.FormateExceptionMessage(failureMessage, exception));
			}
		}
		/// <summary>
		/// Returns execute's own Result unchanged, so a failure Result built by the delegate passes
		/// straight through. This is the only overload that catches OperationFailedException.
		/// </summary>
		public async Task<Result> ExecuteApiAction(
			Func<Task<Result>> execute,
			Func<ApiInvokerException, Result> apiExceptionHandler = null,
			string failureMessage = "Unable to connect to the network. Please connect to a wireless network and try again.")
        {
			try
			{
				if (!mConnectivity.IsConnected)
				{
					return Result.Fail(ErrorCode.NoConnectivity, "Unable to connect to the network. Please connect to a wireless network and try again.");
				}

				return await execute.Invoke().ConfigureAwait(false);
			}
			catch (ApiException apiException)
			{
				if (apiException.StatusCode == HttpStatusCode.Unauthorized)
				{
					mMessengerService.Send(new AuthorizationMessage { Data = apiException.ReasonPhrase ?? "" });
					return Result.Fail(ErrorCode.AuthorizationFailure, "Authorization is no longer valid");
				}

				if (apiExceptionHandler != null)
				{
                    return apiExceptionHandler.Invoke(_ApiExceptionToApiInvokerException(apiException, failureMessage));
				}

				return Result.Fail(ErrorCode.Unknown, failureMessage);
			}
			catch (Exception exception) when (exception is WebException || exception is ApiRequestException)
			{
				return Result.Fail(ErrorCode.OtherConnectivityIssue, failureMessage);
			}
			catch (TaskCanceledException)
			{
				return Result.Fail(ErrorCode.OtherConnectivityIssue, failureMessage);
			}
			catch (FormatException)
			{
				return Result.Fail(ErrorCode.OtherConnectivityIssue, failureMessage);
			}
			catch (AggregateException exception)
			{
				return Result.Fail(ErrorCode.AggregateException, ApiInvokerHelper.FormateAggregateExceptionMessage(failureMessage, exception));
			}
			catch (OperationFailedException exception)
			{
				// Keeps the ErrorCode and Message the delegate chose, instead of replacing them
				// with failureMessage.
				return Result.Fail(exception.ErrorCode, exception.Message);
			}
			catch (Exception exception)
			{
				return Result.Fail(ErrorCode.Unknown, ApiInvokerHelper.FormateExceptionMessage(failureMessage, exception));
			}
		}
		/// <summary>
		/// The lock is held across the whole inner call, including the connectivity check and the
		/// mapping of exceptions, and the using block releases it even if something throws.
		/// AsyncLock is not reentrant, so an execute delegate that enters a locked call on the same
		/// lock would wait forever.
		/// </summary>
		public async Task<Result> ExecuteApiAction(
			Func<Task<Result>> execute,
			AsyncLock lockTarget,
			Func<ApiInvokerException, Result> apiExceptionHandler = null,
			string failureMessage = "Unable to connect to the network. Please connect to a wireless network and try again.")
		{
			using (await lockTarget.LockAsync().ConfigureAwait(false))
			{
				return await ExecuteApiAction(execute, apiExceptionHandler, failureMessage).ConfigureAwait(false);
			}
		}
		/// <summary>
		/// Unlike the non-generic Result overload, this one does not catch
		/// OperationFailedException, so that exception ends up in the catch-all as
		/// ErrorCode.Unknown.
		/// </summary>
		public async Task<Result<TResultType>> ExecuteApiAction<TResultType>(
			Func<Task<Result<TResultType>>> execute, 
			Func<ApiInvokerException, Result<TResultType>> apiExceptionHandler = null, 
			string failureMessage = "Unable to connect to the network. Please connect to a wireless network and try again.")
		{
			try
			{
				if (!mConnectivity.IsConnected)
				{
					return Result<TResultType>.Fail(ErrorCode.NoConnectivity, "Unable to connect to the network. Please connect to a wireless network and try again.");
				}

				return await execute.Invoke().ConfigureAwait(false);
			}
			catch (ApiException apiException)
			{
				if (apiException.StatusCode == HttpStatusCode.Unauthorized)
				{
					mMessengerService.Send(new AuthorizationMessage { Data = apiException.ReasonPhrase ?? "" });
					return Result<TResultType>.Fail(ErrorCode.AuthorizationFailure, "Authorization is no longer valid");
				}

				if (apiExceptionHandler != null)
				{
					return apiExceptionHandler.Invoke(_ApiExceptionToApiInvokerException(apiException, failureMessage));
				}

				return Result<TResultType>.Fail(ErrorCode.Unknown, failureMessage);
			}
			catch (Exception exception) when (exception is WebException || exception is ApiRequestException)
			{
				return Result<TResultType>.Fail(ErrorCode.OtherConnectivityIssue, failureMessage);
			}
			catch (TaskCanceledException)
			{
				return Result<TResultType>.Fail(ErrorCode.OtherConnectivityIssue, failureMessage);
			}
			catch (FormatException)
			{
				return Result<TResultType>.Fail(ErrorCode.OtherConnectivityIssue, failureMessage);	
			}
			catch (AggregateException exception)
			{
				return Result<TResultType>.Fail(ErrorCode.AggregateException, ApiInvokerHelper.FormateAggregateExceptionMessage(failureMessage, exception));
			}
			catch (Exception exception)
			{
				return Result<TResultType>.Fail(ErrorCode.Unknown, ApiInvokerHelper.FormateExceptionMessage(failureMessage, exception));
			}
		}
		public async Task<Result<TResultType>> ExecuteApiAction<TResultType>(
			Func<Task<Result<TResultType>>> execute, 
			AsyncLock lockTarget,
			Func<ApiInvokerException, Result<TResultType>> apiExceptionHandler = null, 
			string failureMessage = "Unable to connect to the network. Please connect to a wireless network and try again.")
		{
			using (await lockTarget.LockAsync().ConfigureAwait(false))
			{
               // With no lock argument, this call resolves to the unlocked generic Result overload
               // rather than back to this method.
               return await this.ExecuteApiAction(execute, apiExceptionHandler, failureMessage).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Copies the response details the handler needs; WebExceptionMessage receives the caller's
		/// failureMessage, not the exception's own message.
		/// </summary>
		private ApiInvokerException _ApiExceptionToApiInvokerException(ApiException apiException, string failureMessage)
		{
            return new ApiInvokerException()
            {
			    Content = apiException.Content,
			    ContentHeaders = apiException.ContentHeaders,
			    HasContent = apiException.HasContent,
			    ReasonPhrase = apiException.ReasonPhrase,
			    ResponseHeaders = apiException.Headers,
			    StatusCode = apiException.StatusCode,
			    WebExceptionMessage = failureMessage
			};
		}
    }
}
