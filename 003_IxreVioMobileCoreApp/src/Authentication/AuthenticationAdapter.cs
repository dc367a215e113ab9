using System;
using System.Net.Http;
using System.Threading.Tasks;
using IxreVio.MobileCore.Interfaces.Authentication;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Authentication;
using Refit;

namespace IxreVio.MobileCore.Authentication
{
    /// <summary>
    /// Posts the user's credentials to the authentication endpoint kept in local settings and hands
    /// back the service's reply. The client is built on first use against the endpoint stored then;
    /// Reset drops it, so the next sign-in uses the endpoint stored at that time.
    /// </summary>
    public class AuthenticationAdapter : IAuthenticationAdapter
    {
        #region Public Methods

        public Task<LoginResponse> AuthenticateUser(string username, string password)
        {
            return _GetAuthenticationService().Login(new LoginRequest
            {
                ApplicationName = GlobalSettings.RegistrationProductName,
                DeviceId = LocalSettings.ApplicationUniqueIdentifier,
                Password = password,
                UserName = username
            });
        }

        public void Reset()
        {
            mAuthenticationService = null;
        }

        #endregion

        #region Private Methods

        private IAuthenticationService _GetAuthenticationService()
        {
            return mAuthenticationService ?? (mAuthenticationService = RestService.For<IAuthenticationService>(
                new HttpClient { BaseAddress = new Uri(LocalSettings.AuthenticationEndpoint) },
                new RefitSettings(new NewtonsoftJsonContentSerializer())));
        }

        #endregion

        #region Dependencies

        protected IGlobalSettings GlobalSettings => mGlobalSettings.Value;

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        #endregion

        private readonly LazyDependency<IGlobalSettings> mGlobalSettings = new LazyDependency<IGlobalSettings>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private IAuthenticationService mAuthenticationService;
    }
}
