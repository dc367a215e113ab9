/*
 * Delegating HTTP handler that keeps a token in step with the server. Before a request is sent, it
 * swaps the credential in any existing Authorization header for the getter's current value. After
 * a successful response, it passes a token found in the response's Authorization header to the
 * setter.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http.Headers;

namespace IxreVio.MobileCore.MobileService
{
    public class AuthenticatedHttpClientHandler : DelegatingHandler
    {
        private readonly Action<string> mSetToken;
        private readonly Func<string> mGetToken;

        public AuthenticatedHttpClientHandler(Func<string> getToken, Action<string> setToken, HttpMessageHandler innerHandler)
            : base(innerHandler)
        {
            if (getToken == null) throw new ArgumentNullException("getToken");
            if (setToken == null) throw new ArgumentNullException("setToken");
            mGetToken = getToken;
            mSetToken = setToken;
        }

        /// <summary>
        /// Returns false when the text contains "image" or "receipt" (case-sensitive), and true
        /// otherwise.
        /// </summary>
        private bool _ShouldLogEndpoint(string endpoint)
        {
            return !endpoint.Contains("image") && !endpoint.Contains("receipt");
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var auth = request.Headers.Authorization;
            // See if there is an auth header and if so, replace with the latest bits.
            if (auth != null)
            {
                // Only requests that already carry an Authorization header get a token; the scheme
                // is kept and only the credential is replaced.
                var token = mGetToken();
                request.Headers.Authorization = new AuthenticationHeaderValue(auth.Scheme, token);
            }

            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

            if (response.IsSuccessStatusCode)
            {
                // A missing header yields a default pair whose Key is null, which the next check
                // catches.
                var authHeader = response.Headers.SingleOrDefault((header) => header.Key == ("Authorization"));
                if (authHeader.Key != null && authHeader.Value != null)
                {
                    // Only the first value is parsed; Parameter is the part after the scheme, so
                    // "Bearer abc" stores "abc".
                    var header = AuthenticationHeaderValue.Parse(authHeader.Value.First());
                    mSetToken.Invoke(header.Parameter);
                }
            }
            return response;
        }
    }
}
