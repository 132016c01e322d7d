/*
 * Sends HTTP requests through the proxy-configured named client first and, when that attempt
 * throws or returns a status in StatusCodeList, repeats it once through the direct client. Each
 * public method builds a client from IHttpClientFactory, replacing its default headers with the
 * caller's dictionary, and logs exceptions from the first attempt with IP addresses masked. In
 * GetAsync and DownloadFileAsync an exception from the second attempt reaches the caller, while
 * SendAsync returns null instead. The caller's header dictionary must not be null.
 */
using Torritix.SupportAssist.Client.DomainModel;
using Torritix.SupportAssist.Client.Logger;
using Torritix.SupportAssist.Client.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Torritix.SupportAssist.Client.RestFramework
{
    internal class HttpClientWrapper : IHttpClientWrapper
    {
        private static ILogger _logger = LogManager.GetLogger(typeof(HttpClientWrapper));
        private readonly IHttpClientFactory _httpClientFactory;

        /// <summary>
        /// A list that contains HTTP status code that are specific to proxy
        /// </summary>
        private static List<HttpStatusCode> StatusCodeList
        {
            get
            {
                // A new list is built on each read; these gateway, timeout and
                // proxy-authentication codes are the ones that trigger the direct retry.
                return new List<HttpStatusCode>() { HttpStatusCode.BadGateway, HttpStatusCode.GatewayTimeout, HttpStatusCode.ProxyAuthenticationRequired, HttpStatusCode.RequestTimeout, HttpStatusCode.ServiceUnavailable };
            }
        }

        public HttpClientWrapper(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }

        /// <summary>
        /// Perform HTTP GET Request
        /// </summary>
        /// <param name="requestUri">Request URL</param>
        /// <param name="requestHeaders">Request Headers</param>
        /// <returns>Http Response message</returns>
        public async Task<HttpResponseMessage> GetAsync(string requestUri, Dictionary<string, string> requestHeaders)
        {
            HttpResponseMessage httpResponseMessage = null;

            try
            {
                httpResponseMessage = await CreateHttpClient(Extensions.HttpClientWithProxy, requestHeaders).GetAsync(requestUri);
            }
            catch (Exception ex)
            {
                _logger.Error("Error occured in GetAsync: " + ex.Message.MaskIpAddress());
            }

            // Example: a 407 from the proxy client is in StatusCodeList, so that response is
            // disposed and the same URI is fetched through the direct client, whose result is
            // returned whatever its status.
            if (httpResponseMessage == null || StatusCodeList.Contains(httpResponseMessage.StatusCode))
            {
                httpResponseMessage?.Dispose();
                httpResponseMessage = await CreateHttpClient(Extensions.HttpClientWithoutProxy, requestHeaders).GetAsync(requestUri);
            }

            return httpResponseMessage;
        }

        /// <summary>
        /// Sending a HTTP request
        /// </summary>
        /// <param name="httpRequestMessage">Request Message</param>
        /// <param name="requestHeaders">Request Headers</param>
        /// <returns>Http Response message</returns>
        public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage httpRequestMessage, Dictionary<string, string> requestHeaders)
        {
            // GetHttpClientResponseAsync returns null instead of throwing, so a failed send still
            // reaches the retry check below.
            var result = await GetHttpClientResponseAsync(Extensions.HttpClientWithProxy, httpRequestMessage, requestHeaders);

            if (result == null || StatusCodeList.Contains(result.StatusCode))
            {
                // HttpClient rejects a request message that has already been sent, so the retry
                // needs a new one; it carries the URI, method and the same content object, but not
                // headers set on the original message.
                var newHttpRequestMessage = new HttpRequestMessage()
                {
                    RequestUri = httpRequestMessage.RequestUri,
                    Method = httpRequestMessage.Method,
                    Content = httpRequestMessage.Content,
                };
                result?.Dispose();
                result = await GetHttpClientResponseAsync(Extensions.HttpClientWithoutProxy, newHttpRequestMessage, requestHeaders);
            }
            return result;
        }

        public async Task<DownloadResponse> DownloadFileAsync(string requestUri, string fileName, Dictionary<string, string> requestHeaders, HttpMethod method, HttpContent content)
        {
            DownloadResponse downloadResponse = null;
            // Adds User-Agent to the caller's dictionary in place, so it is sent by both attempts
            // and stays in the dictionary afterwards.
            AddUserAgentHeader(requestHeaders);

            try
            {
                downloadResponse = await Extensions.DownloadFileTaskAsync(CreateHttpClient(Extensions.HttpClientWithProxy, requestHeaders), requestUri, fileName, method, content);
            }
            catch (Exception ex)
            {
                _logger.Error("Error occured in DownloadFileAsync: " + ex.Message.MaskIpAddress());
            }
            // A successful download leaves StatusCode at 0, which is not in the list, so only a
            // thrown exception or a listed failure status such as 503 causes the direct retry,
            // which writes to the same file.
            if (downloadResponse == null || StatusCodeList.Contains(downloadResponse.StatusCode))
            {
                downloadResponse = await Extensions.DownloadFileTaskAsync(CreateHttpClient(Extensions.HttpClientWithoutProxy, requestHeaders), requestUri, fileName, method, content);
            }

            return downloadResponse;
        }

        /// <summary>
        /// Sending a HTTP request
        /// </summary>
        /// <param name="clientProxy">Client Proxy</param>
        /// <param name="httpRequestMessage">Request Message</param>
        /// <param name="requestHeaders">Request Headers</param>
        /// <returns>Http Response message</returns>
        private async Task<HttpResponseMessage> GetHttpClientResponseAsync(string clientProxy, HttpRequestMessage httpRequestMessage, Dictionary<string, string> requestHeaders)
        {
            HttpResponseMessage httpResponseMessage = null;

            try
            {
                // Disposing the factory-made client here leaves the factory's pooled handler alive
                // for later clients.
                using (var client = CreateHttpClient(clientProxy, requestHeaders))
                {
                    httpResponseMessage = await client.SendAsync(httpRequestMessage);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error occured in GetHttpClientResponseAsync: " + ex.Message.MaskIpAddress());
            }

            return httpResponseMessage;
        }

        private static void AddUserAgentHeader(Dictionary<string, string> requestHeaders)
        {
            // Reads applicationSettings.json anew on every call.
            var configRoot = RestFrameworkConstants.GetConfigurationRoot();

            //Add User-Agent header if its not available in requestHeaders
            if (!requestHeaders.ContainsKey(RestFrameworkConstants.UserAgentHeaderKey))
            {
                // The value comes from formatting ApplicationProperties.UserAgentValue with the
                // Project setting parsed as EProjectType; a caller-supplied User-Agent is kept
                // unchanged.
                requestHeaders.Add(RestFrameworkConstants.UserAgentHeaderKey, string.Format(ApplicationProperties.UserAgentValue, EnumUtility<EProjectType>.TryParse(configRoot["Project"])));
            }
        }

        /// <summary>
        /// Create http client based on proxy name
        /// </summary>
        /// <param name="httpClientName">Http Client Name</param>
        /// <param name="requestHeaders">Request Headers</param>
        /// <returns>Http client</returns>
        private HttpClient CreateHttpClient(string httpClientName, Dictionary<string, string> requestHeaders)
        {
            var httpClient = _httpClientFactory.CreateClient(httpClientName);
            httpClient.DefaultRequestHeaders.Clear();

            foreach (var httpRequestHeader in requestHeaders)
            {
                // TryAddWithoutValidation skips header format checks and drops a header it cannot
                // add instead of throwing.
                httpClient.DefaultRequestHeaders.TryAddWithoutValidation(httpRequestHeader.Key, httpRequestHeader.Value);
            }

            return httpClient;
        }
    }
}
