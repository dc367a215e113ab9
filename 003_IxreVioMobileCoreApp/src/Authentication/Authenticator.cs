using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using IxreVio.MobileCore.ApiInvoker.Contracts;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Authentication;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Authentication;
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Authentication
{
    /// <summary>
    /// Signs the user in through the authentication adapter, run by the API invoker, and keeps the
    /// session in local settings: the token, user name, initials and login time. Apps add what
    /// they keep from the parsed token by overriding SaveAuthentication.
    /// </summary>
    public class Authenticator : IAuthenticator
    {
        private const string LOGIN_FAILURE_MESSAGE = "Unable to log in. Please check your network connection and try again.";

        #region Public Methods

        public virtual async Task<Result> AuthenticateUser(string username, string password, string initials)
        {
            // A token that cannot be parsed fails inside the call, so the invoker turns it into a
            // failed result and nothing is stored.
            return await ApiInvoker.ExecuteApiAction(async () =>
                {
                    var loginResponse = await AuthenticationAdapter.AuthenticateUser(username, password).ConfigureAwait(false);
                    SaveAuthentication(ParseToken(loginResponse.Token), username, initials);
                    return Result.Succeed();
                },
                _HandleApiException,
                failureMessage: LOGIN_FAILURE_MESSAGE).ConfigureAwait(false);
        }

        public string GetToken()
        {
            return LocalSettings.AuthorizationToken;
        }

        public void SaveToken(string token)
        {
            LocalSettings.AuthorizationToken = token;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Splits the header.payload.signature token and reads the base64url payload into a
        /// ParsedJwtPayload.
        /// </summary>
        protected JsonWebToken ParseToken(string rawToken)
        {
            var parts = rawToken.Split('.');
            var payload = _DecodeBase64Url(parts[1]);
            var parsedJwtPayload = JsonConvert.DeserializeObject<ParsedJwtPayload>(payload);
            parsedJwtPayload.RawPayload = payload;

            return new JsonWebToken
            {
                Header = _DecodeBase64Url(parts[0]),
                ParsedJwtPayload = parsedJwtPayload,
                RawToken = rawToken,
                Signature = parts[2]
            };
        }

        protected virtual void SaveAuthentication(JsonWebToken token, string username, string initials)
        {
            LocalSettings.AuthorizationToken = token.RawToken;
            LocalSettings.UserName = username;
            LocalSettings.Initials = initials;
            LocalSettings.LastLoginDateTime = DateTime.Now;
        }

        #endregion

        #region Private Methods

        private static string _DecodeBase64Url(string value)
        {
            var base64 = value.Replace('-', '+').Replace('_', '/');
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=')));
        }

        /// <summary>
        /// The service refuses a wrong user name or password with 400 or 403; a 401 never gets
        /// here, as the invoker handles it.
        /// </summary>
        private Result _HandleApiException(ApiInvokerException apiException)
        {
            return apiException.StatusCode == HttpStatusCode.BadRequest || apiException.StatusCode == HttpStatusCode.Forbidden
                ? Result.Fail(ErrorCode.LoginFailure, "Invalid username or password.")
                : Result.Fail(ErrorCode.ApiFailure, apiException.WebExceptionMessage);
        }

        #endregion

        #region Dependencies

        protected IApiInvoker ApiInvoker => mApiInvoker.Value;

        protected IAuthenticationAdapter AuthenticationAdapter => mAuthenticationAdapter.Value;

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        #endregion

        private readonly LazyDependency<IApiInvoker> mApiInvoker = new LazyDependency<IApiInvoker>();
        private readonly LazyDependency<IAuthenticationAdapter> mAuthenticationAdapter = new LazyDependency<IAuthenticationAdapter>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
    }
}
