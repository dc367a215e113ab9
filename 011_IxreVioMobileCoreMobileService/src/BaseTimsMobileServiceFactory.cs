using System;
using System.Net.Http;
using IxreVio.MobileCore.Interfaces.Authentication;
using IxreVio.MobileCore.Interfaces.MobileService;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;
using Refit;

namespace IxreVio.MobileCore.MobileService
{
    /// <summary>
    /// Base class that handles the common parts between version service factories.
    /// </summary>
    public abstract class BaseTimsMobileServiceFactory : IBaseTimsMobileServiceFactory
    {

        /// <summary>
        /// Dependencies resolve on first use, so building a factory does not need them registered
        /// yet.
        /// </summary>
        private readonly LazyDependency<IAuthenticator> mAuthenticator = new LazyDependency<IAuthenticator>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        protected const string V1BaseAddressSuffix = "/v1";
        protected const string V2BaseAddressSuffix = "/v2";

        private IBaseTimsMobileServiceAdapter mAdapter;

        /// <summary>
        /// Allow the derived class to create it's version specific implementation.
        /// </summary>
        protected abstract IBaseTimsMobileServiceAdapter GetTimsMobileServiceAdapterV1();

        /// <summary>
        /// Derived factories override this to leave default values out of the JSON.
        /// </summary>
        public virtual bool DoIgnoreJsonDefaultValues => false;

        public void DestroyAdapter()
        {
            mAdapter = null;
        }

        /// <summary>
        /// The first adapter created is cached; a later call with another version gets the same
        /// adapter until DestroyAdapter clears it.
        /// </summary>
        public IBaseTimsMobileServiceAdapter GetAdapter(TimsMobileServiceVersion version)
        {
            return mAdapter ?? (mAdapter = _CreateTimsMobileService(version));
        }

        private IBaseTimsMobileServiceAdapter _CreateTimsMobileService(TimsMobileServiceVersion version)
        {
            return version == TimsMobileServiceVersion.Version2_0_0_0 ? GetTimsMobileServiceAdapterV2() : GetTimsMobileServiceAdapterV1();
        }

        protected IAuthenticator Authenticator => mAuthenticator.Value;

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        /// <summary>
        /// Factories without a distinct V2 adapter fall back to V1.
        /// </summary>
        protected virtual IBaseTimsMobileServiceAdapter GetTimsMobileServiceAdapterV2()
        {
            return GetTimsMobileServiceAdapterV1();
        }

        /// <summary>
        /// Builds the Refit service at the mobile endpoint plus the given suffix; its handler puts the
        /// current token on each call and saves a token the service hands back.
        /// </summary>
        protected TService GetService<TService>(string baseAddressSuffix)
        {
            var client = new HttpClient(new AuthenticatedHttpClientHandler(Authenticator.GetToken, _SaveToken<TService>, new HttpClientHandler()))
            {
                BaseAddress = new Uri(LocalSettings.MobileEndpoint + baseAddressSuffix)
            };
            var jsonSettings = new JsonSerializerSettings { DefaultValueHandling = DoIgnoreJsonDefaultValues ? DefaultValueHandling.Ignore : DefaultValueHandling.Include };
            return RestService.For<TService>(client, new RefitSettings(new NewtonsoftJsonContentSerializer(jsonSettings)));
        }

        private void _SaveToken<TVersion>(string token)
        {
            Authenticator.SaveToken(token);
        }
    }
}
