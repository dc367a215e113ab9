/*
 * Base for service proxies that call a remote API through an invoker and turn its outcomes into
 * Result objects. Subclasses can create a fixed list of async locks and normalize list responses
 * so Value is never null. They can also map an ApiInvokerException into a result message: 404 gets
 * its own wording and any other status a generic one. The mapping methods are virtual so a
 * subclass can change them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Nito.AsyncEx;
using IxreVio.MobileCore.ApiInvoker.Contracts;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;

namespace IxreVio.MobileCore.ServiceProxies
{
    public abstract class BaseServiceProxy
    {
        #region Composed Services
        /// <summary>
        /// Both dependencies are held in LazyDependency wrappers and read through their Value on
        /// each access of the properties below.
        /// </summary>
        private readonly LazyDependency<IApiInvoker> mApiInvoker =
            new LazyDependency<IApiInvoker>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings =
            new LazyDependency<ILocalSettings>();
        protected IApiInvoker ApiInvoker
        {
            get { return mApiInvoker.Value; }
        }
        protected ILocalSettings LocalSettings
        {
            get { return mLocalSettings.Value; }
        }
        #endregion

        protected List<AsyncLock> LockList { get; set; }

        /// <summary>
        /// Replaces LockList with a new list of numberOfLocks fresh AsyncLock instances; zero or a
        /// negative count yields an empty list, and before the first call LockList is null.
        /// </summary>
        protected void CreateLocks(int numberOfLocks)
        {
            this.LockList = new List<AsyncLock>();
            for (int i = 0; i < numberOfLocks; i++)
            {
                this.LockList.Add(new AsyncLock());
            }
        }

        /// <summary>
        /// The API list is copied only when the call reports success and the list is non-empty;
        /// otherwise Value is an empty list. Either way Success is true, so a failed call looks the
        /// same as an empty one.
        /// </summary>
        protected Result<List<TResultType>> CreateStandardListResult<TResultType>(ApiResult<List<TResultType>> apiResultList)
        {
            var result = new Result<List<TResultType>>() { Value = new List<TResultType>(), Success = true};
            if (apiResultList.IsApiSuccess())
            {
                if (apiResultList.Value != null && apiResultList.Value.Any())
                {
                    result.Value.AddRange(apiResultList.Value);
                }
            }

            return result;
        }

        /// <summary>
        /// Null or empty input gives an empty Value; otherwise the items are copied into a new
        /// list, so later adds or removals on the input don't change the result.
        /// </summary>
        protected Result<List<TResultType>> CreateStandardListResult<TResultType>(List<TResultType> apiResultList)
        {
            var result = new Result<List<TResultType>>() { Value = new List<TResultType>(), Success = true};
            if (apiResultList != null && apiResultList.Any())
            {
                result.Value.AddRange(apiResultList);
            }

            return result;
        }

        protected string GetDefaultApiExceptionMessage(ApiInvokerException apiException)
        {
            return $"Unknown HttpStatusCode of {apiException.StatusCode}, message {apiException.Content}";
        }

        protected virtual Result GetDefaultApiExceptionResult(ApiInvokerException apiException)
        {
            return new Result() { Message = this.GetDefaultApiExceptionMessage(apiException) };
        }

        /// <summary>
        /// Value is left at its default here; HandleApiException fills it in afterwards.
        /// </summary>
        protected virtual Result<TResultType> GetDefaultApiExceptionResult<TResultType>(ApiInvokerException apiException) where TResultType : new()
        {
            return new Result<TResultType>() { Message = this.GetDefaultApiExceptionMessage(apiException) };
        }

        /// <summary>
        /// A 404 gets a "Not found error" message built from WebExceptionMessage, and other
        /// statuses go through the overridable default. Value is then set to a new TResultType, so
        /// callers get an empty object rather than null, e.g. an empty list when TResultType is a
        /// List.
        /// </summary>
        protected virtual Result<TResultType> HandleApiException<TResultType>(ApiInvokerException apiException) where TResultType : new()
        {
            var result = apiException.StatusCode == HttpStatusCode.NotFound
                ? new Result<TResultType>() { Message = "Not found error: " + apiException.WebExceptionMessage }
                : this.GetDefaultApiExceptionResult<TResultType>(apiException);
            result.Value = new TResultType();
            return result;
        }

        /// <summary>
        /// Same 404 rule as the generic version, but there is no Value to fill.
        /// </summary>
        protected virtual Result HandleApiException(ApiInvokerException apiException)
        {
            return apiException.StatusCode == HttpStatusCode.NotFound
                ? new Result() { Message = "Not found error: " + apiException.WebExceptionMessage }
                : this.GetDefaultApiExceptionResult(apiException);
        }

    }
}
