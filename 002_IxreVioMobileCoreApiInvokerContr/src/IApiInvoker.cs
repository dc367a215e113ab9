/*
 * Declares overloads that run an asynchronous API call and return its outcome as a Result. Failure
 * details go to an optional handler as an ApiInvokerException, and a failure message is used. The
 * overloads differ by what the call yields (ApiResult, a plain value, Result or Result<T>) and by
 * whether an AsyncLock is also passed.
 */
using Nito.AsyncEx;
using System;
using IxreVio.MobileCore.Core;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.ApiInvoker.Contracts
{
	public interface IApiInvoker
	{
		/// <summary>
		/// These two overloads require both the handler and the message, while the others default
		/// the handler to null and share one default message.
		/// </summary>
		Task<Result<TResultType>> ExecuteApiAction<TResultType>(Func<Task<ApiResult<TResultType>>> execute, Func<ApiInvokerException, Result<TResultType>> apiExceptionHandler, string failureMessage);
		Task<Result<TResultType>> ExecuteApiAction<TResultType>(Func<Task<TResultType>> execute, Func<ApiInvokerException, Result<TResultType>> apiExceptionHandler, string failureMessage);
		Task<Result> ExecuteApiAction(Func<Task<Result>> execute, Func<ApiInvokerException, Result> apiExceptionHandler = null, string failureMessage = "Unable to connect to the network. Please connect to a wireless network and try again.");
		/// <summary>
		/// Adds an AsyncLock to the overload above, and the handler and message stay optional.
		/// </summary>
		Task<Result> ExecuteApiAction(Func<Task<Result>> execute, AsyncLock lockTarget,
						  Func<ApiInvokerException, Result> apiExceptionHandler = null,
						  string failureMessage =
							  "Unable to connect to the network. Please connect to a wireless network and try again.");
		Task<Result<TResultType>> ExecuteApiAction<TResultType>(Func<Task<Result<TResultType>>> execute, Func<ApiInvokerException, Result<TResultType>> apiExceptionHandler = null, string failureMessage = "Unable to connect to the network. Please connect to a wireless network and try again.");
		Task<Result<TResultType>> ExecuteApiAction<TResultType>(Func<Task<Result<TResultType>>> execute, AsyncLock lockTarget,
														 Func<ApiInvokerException, Result<TResultType>> apiExceptionHandler = null,
														 string failureMessage =
															 "Unable to connect to the network. Please connect to a wireless network and try again."
														 );
	}
}
