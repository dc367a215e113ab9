using System;
using System.Net;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Linq;
using IxreVio.MobileCore.ViewModels.Contracts.DataContracts.CreditCard;

namespace IxreVio.MobileCore.ViewModels.CreditCard
{
    /// <summary>
    /// Base implementation of the credit card processor
    /// </summary>
    public abstract class BaseCreditCardProcessor : ICreditCardProcessor
    {
        /// <summary>
        /// POST method type
        /// </summary>
        private const string POST_METHOD = "POST";

        /// <summary>
        /// The text content type
        /// </summary>
        private const string TEXT_CONTENT_TYPE = "text/xml";

        /// <summary>
        /// Executes the specified transaction type.
        /// </summary>
        /// <returns>The credit card transaction response.</returns>
        public abstract ICreditCardResponse ExecuteTransactionSetup();

        /// <summary>
        /// Processes the response methods.
        /// </summary>
        /// <typeparam name="T">The type of response</typeparam>
        /// <param name="method">The serialize method.</param>
        /// <returns>The response object.</returns>
        protected virtual T ProcessResponseMethod<T>(Func<T> method) where T : ICreditCardResponse
        {
            // Whatever method returns is passed back unchanged. Any exception is rethrown with its
            // stack trace intact.
            T response = default(T);
            try
            {
                response = method.Invoke();
            }
            catch (Exception ex)
            {
                // response is still default(T) here, because the assignment never completed. So
                // this only has an effect when T is a value type.
                if (response != null)
                {
                    response.Message = $"Credit card processing exception: {ex.InnerException}";
                }

                throw;
            }

            return response;
        }

        /// <summary>
        /// Transmits the specified xml to the specifed xml.
        /// </summary>
        /// <param name="request">The xml to transmit.</param>
        /// <param name="url">The URL to send the document.</param>
        /// <returns>The resulting xml stream.</returns>
        protected virtual async Task<string> Transmit(XElement request, string url)
        {
            // Create the web request
            var webRequest = (HttpWebRequest)WebRequest.Create(url);
            // The gateway expects an XML body, and the content type and method must be set before
            // the request stream is opened.
            webRequest.ContentType = TEXT_CONTENT_TYPE;
            webRequest.Method = POST_METHOD;

            // Write the request
            using (StreamWriter streamWriter = new StreamWriter(await webRequest.GetRequestStreamAsync()))
            {
                // Write xml to request stream
                streamWriter.Write(request.ToString());
                // Disposing the writer also closes the request stream, which must happen before
                // the response is requested.
                streamWriter.Flush();
            }

            // Send and get the response
            using (StreamReader responseStream = new StreamReader((await webRequest.GetResponseAsync()).GetResponseStream()))
            {
                // Retrieve the xml response
                string results = responseStream.ReadToEnd();
                // Non-success HTTP statuses make GetResponseAsync throw WebException, so only a
                // successful body reaches this point. The response object itself is not disposed
                // here.
                return results;
            }
        }
    }
}
