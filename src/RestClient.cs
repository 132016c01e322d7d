/*
 * Wraps HTTP calls in synchronous methods that return a result plus an out error code instead of
 * throwing. Most public methods first merge the caller's headers with common client headers, then
 * build a request and send it, usually through the injected wrapper, from inside Task.Run. The
 * body is logged when the EnableWebRequestLogging setting is true, then EnsureSuccessStatusCode
 * runs and the body is deserialized. The error code starts as UnknownErrorCode and is cleared on
 * success. On a non-success status it is parsed from the response body as a REST error, an
 * Azure-style error or a description. Exceptions are logged and swallowed, so callers must check
 * the error code to tell an empty or null result from a failure.
 */
using Torritix.SupportAssist.Client.DomainModel;
using Torritix.SupportAssist.Client.Logger;
using Torritix.SupportAssist.Client.Utilities;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Versioning;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace Torritix.SupportAssist.Client.RestFramework
{
    /// <summary>
    /// Exposes methods which perform HTTP REST actions
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal class RestClient : IRestClient
    {
        /// <summary>
        /// Instance variable for ILogger
        /// </summary>
        private static ILogger _logger = LogManager.GetLogger(typeof(RestClient));

        /// <summary>
        /// Used only by CreateHttpClient, which supplies the clients used by PerformSoapAction and
        /// PerformActionForMyAccount; those clients carry the merged request headers as their
        /// default headers.
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;

        /// <summary>
        /// Every sender except PerformSoapAction goes through this wrapper. It receives the request
        /// message, or the download parameters, together with the header dictionary.
        /// </summary>
        private readonly IHttpClientWrapper _httpClientWrapper;

        /// <summary>
        /// Expression-bodied, so each access builds a new options instance.
        /// UnsafeRelaxedJsonEscaping leaves characters such as &lt;, &gt; and &amp; and non-ASCII
        /// text unescaped in request JSON, and the same options are used when reading response
        /// JSON.
        /// </summary>
        private static JsonSerializerOptions UnescapedSerializerOption => new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>
        /// Read only by LogContent, to look up the EnableWebRequestLogging switch.
        /// </summary>
        private readonly IConfigurationRoot _appConfiguration;

        /// <summary>
        /// restConfigurationRoot must be non-null, because its Configuration is read right away and
        /// kept for the object's lifetime.
        /// </summary>
        public RestClient(IHttpClientFactory httpClientFactory, IRestConfigurationRoot restConfigurationRoot, IHttpClientWrapper httpClientWrapper)
        {
            _httpClientFactory = httpClientFactory;
            _httpClientWrapper = httpClientWrapper;
            _appConfiguration = restConfigurationRoot.Configuration;
        }

        /// <summary>
        /// Sends one request and reports only its status; the body is ignored. Unlike most senders,
        /// it does not merge common headers, and a null httpMethod falls back to GET. On a null
        /// response or any exception, the returned ConnectivityResponse is left exactly as
        /// constructed.
        /// </summary>
        public ConnectivityResponse CheckNetworkConnectivity(string requestUri, HttpMethod httpMethod, Dictionary<string, string> requestHeaders)
        {
            var connectivityResponse = new ConnectivityResponse();
            HttpResponseMessage response = null;

            try
            {
                _logger.Debug("CheckNetworkConnectivity for URL : " + requestUri);
                // The async send runs on the thread pool.
                // ConfigureAwait(false).GetAwaiter().GetResult() blocks the calling thread until
                // it ends and rethrows the original exception rather than an AggregateException,
                // so the typed catch blocks below still match.
                Task.Run(async () =>
               {
                   using HttpRequestMessage msg = new HttpRequestMessage
                   {
                       RequestUri = new Uri(requestUri),
                       Method = httpMethod ?? HttpMethod.Get
                   };

                   // Headers go onto the message and are also passed to the wrapper.
                   // HttpRequestHeaders.Add validates each name, so a content header such as
                   // Content-Type throws InvalidOperationException, which ends in the general
                   // catch with an unfilled result.
                   if (requestHeaders?.Count > 0)
                   {
                       foreach (var item in requestHeaders)
                       {
                           msg.Headers.Add(item.Key, item.Value);
                       }
                   }

                   response = await _httpClientWrapper.SendAsync(msg, requestHeaders);
               }).ConfigureAwait(false).GetAwaiter().GetResult();

                if (response != null)
                {
                    // The log shows the status both as a number and by name; a not-found reply,
                    // for example, is written as 404-NotFound.
                    _logger.Info($"CheckNetworkConnectivity : StatusCode : {(int)response.StatusCode}-{response.StatusCode}");
                    connectivityResponse.StatusCode = response.StatusCode;
                    connectivityResponse.IsSuccessStatusCode = response.IsSuccessStatusCode;
                }
            }
            catch (HttpRequestException exception)
            {
                // Failures of the send itself, such as a refused connection, land here. No status
                // is copied into the result.
                _logger.Error(exception.Message);
            }
            catch (Exception exception)
            {
                _logger.Error($"Error in {nameof(CheckNetworkConnectivity)} Method with message : {exception.Message}");
            }

            return connectivityResponse;
        }

        #region Public Methods
        /// <summary>
        /// Calls the GET web request with the passed URI
        /// </summary>
        /// <typeparam name="TResponse"></typeparam>
        /// <param name="requestUri"></param>
        /// <param name="requestHeaders"></param>
        /// <param name="CommonReqHeaders"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public TResponse GetResponse<TResponse>(string requestUri, Dictionary<string, string> requestHeaders,
            Dictionary<string, string> CommonReqHeaders, out string errorCode) where TResponse : class
        {
            HttpResponseMessage response = null;
            // Starts as the unknown code and becomes empty only after the body deserializes. A
            // null response or a non-HTTP exception leaves it unknown and the result null.
            errorCode = RestFrameworkConstants.UnknownErrorCode;
            TResponse responseData = default;
            try
            {
                // Merges common headers into the caller's dictionary in place. A null
                // requestHeaders makes this throw, and the general catch then returns null with
                // the unknown code.
                requestHeaders = GetRequestHeaders(requestHeaders, CommonReqHeaders);
                _logger.Debug($" GetResponse for URL : {requestUri}");
                // The lambda writes the captured response local, and the code after GetAsyncResult
                // reads it.
                Task.Run(async () =>
               {
                   response = await _httpClientWrapper.GetAsync(requestUri, requestHeaders);
               }).GetAsyncResult();

                if (response != null)
                {
                    // Logging runs before the status check, so failed bodies are logged too.
                    // Because it reads the content, the content must be readable again for the
                    // deserialization below.
                    LogContent(response, "GetResponse>>Response:");
                    // A non-2xx status throws HttpRequestException here. The catch then reads the
                    // same response body to find an error code.
                    response.EnsureSuccessStatusCode();
                    // Deserialize returns null for a body of JSON null. It throws JsonException
                    // for an empty or malformed body or a mismatched shape, which lands in the
                    // general catch with errorCode still unknown.
                    responseData = JsonSerializer.Deserialize<TResponse>(response.Content.ReadAsStreamAsync().GetAsyncResult(), UnescapedSerializerOption);
                    errorCode = string.Empty;
                }
            }
            catch (HttpRequestException httpRequestException)
            {
                _logger.Error(httpRequestException.Message);
                // If the exception came from the send itself, response is still null; the helper
                // chain then sees an empty body and falls back to UnknownErrorCode. If a 400 body
                // parses into an ErrorResponse with a non-empty Code, that Code becomes errorCode.
                errorCode = LogHttpReqExceptionAndGetErrorCode(response);
            }
            catch (Exception exception)
            {
                _logger.Error("Error in GetResponse Method with message : " + exception.Message);
            }

            return responseData;
        }

        /// <summary>
        /// Retrieves response content from given URI as string
        /// </summary>
        /// <param name="requestUri"></param>
        /// <param name="requestHeaders"></param>
        /// <param name="CommonReqHeaders"></param>
        /// <param name="errorCode"></param>
        /// <param name="httpStatusCode"></param>
        /// <returns></returns>
        public string GetResponseString(string requestUri, Dictionary<string, string> requestHeaders,
            Dictionary<string, string> CommonReqHeaders, out string errorCode, out HttpStatusCode httpStatusCode)
        {
            HttpResponseMessage response = null;
            errorCode = RestFrameworkConstants.UnknownErrorCode;
            // Stays at default (0) unless a response arrives. It is set both on success and on a
            // non-success status.
            httpStatusCode = default;
            var responseRawString = string.Empty;
            try
            {
                requestHeaders = GetRequestHeaders(requestHeaders, CommonReqHeaders);
                _logger.Debug($" GetResponse string for URL : {requestUri}");
                Task.Run(async () =>
               {
                   response = await _httpClientWrapper.GetAsync(requestUri, requestHeaders);
               }).GetAsyncResult();
                if (response != null)
                {
                    LogContent(response, "GetResponseString>>Response:");
                    response.EnsureSuccessStatusCode();
                    using StreamReader reader = new StreamReader(response.Content.ReadAsStreamAsync().GetAsyncResult());
                    // The whole body is read as text without parsing, so any content type works.
                    // An empty body gives an empty string with errorCode empty, which matches the
                    // failure return value; only errorCode separates the two.
                    responseRawString = reader.ReadToEndAsync().GetAsyncResult();
                    errorCode = string.Empty;
                    httpStatusCode = response.StatusCode;
                }
            }
            catch (HttpRequestException httpRequestException)
            {
                _logger.Error(httpRequestException.Message);
                errorCode = LogHttpReqExceptionAndGetErrorCode(response);
                // A 404, for example, gives the code parsed from the body and httpStatusCode
                // NotFound. A failed send leaves it at 0.
                httpStatusCode = response?.StatusCode ?? default;
            }
            catch (Exception exception)
            {
                _logger.Error("Error in GetResponse Method with message : " + exception.Message);
                // Unlike GetResponse, this method puts the text of other exceptions into
                // errorCode, so callers see that message rather than the unknown code.
                errorCode = exception.Message;
            }

            return responseRawString;
        }

        /// <summary>
        /// Calls the POST REST web request with the passed URI and request DTO
        /// </summary>
        /// <typeparam name="TResponse"></typeparam>
        /// <param name="verb"></param>
        /// <param name="requestUri"></param>
        /// <param name="requestHeaders"></param>
        /// <param name="requestDto"></param>
        /// <param name="CommonReqHeaders"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public TResponse PerformActionForFileUpload<TResponse>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders,
            byte[] requestDto, Dictionary<string, string> CommonReqHeaders, out string errorCode) where TResponse : class
        {
            HttpResponseMessage response = null;
            errorCode = RestFrameworkConstants.UnknownErrorCode;
            TResponse responseData = default;
            _logger.Debug($"PerformActionForFileUpload : {verb} for URL : {requestUri}");
            try
            {
                requestHeaders = GetRequestHeaders(requestHeaders, CommonReqHeaders);
                _logger.Debug($" GetResponse string for URL : {requestUri}");
                // The bytes are sent unchanged in a ByteArrayContent with no content type set on
                // it. A null array throws ArgumentNullException inside the lambda and ends in the
                // general catch with a null result.
                Task.Run(async () =>
               {
                   using HttpRequestMessage requestMessage = new HttpRequestMessage
                   {
                       RequestUri = new Uri(requestUri),
                       Method = new HttpMethod(verb.ToString()),
                       Content = new ByteArrayContent(requestDto)
                   };
                   // The verb's enum name becomes the HTTP method string, so EHttpRestVerb names
                   // must be valid method tokens. The message is disposed when the lambda ends,
                   // after the awaited send has completed.
                   response = await _httpClientWrapper.SendAsync(requestMessage, requestHeaders);
               }).GetAsyncResult();

                if (response != null)
                {
                    LogContent(response, "PerformActionForFileUpload>>Response:");
                    response.EnsureSuccessStatusCode();
                    // Reads the response JSON into TResponse. errorCode is cleared only after this
                    // step succeeds, so a parse failure keeps the unknown code.
                    responseData = JsonSerializer.Deserialize<TResponse>(response.Content.ReadAsStreamAsync().GetAsyncResult(), UnescapedSerializerOption);
                    errorCode = string.Empty;
                }
            }
            catch (HttpRequestException httpRequestException)
            {
                _logger.Error(httpRequestException.Message);
                errorCode = LogHttpReqExceptionAndGetErrorCode(response);
            }
            catch (Exception exception)
            {
                _logger.Error($@"Error in {nameof(PerformActionForFileUpload)} Method with message : {exception.Message}");
            }

            return responseData;
        }

        /// <summary>
        /// Calls the REST web request with the passed URI and request DTO
        /// </summary>
        /// <typeparam name="TResponse"></typeparam>
        /// <param name="verb"></param>
        /// <param name="requestUri"></param>
        /// <param name="requestHeaders"></param>
        /// <param name="requestBody"></param>
        /// <param name="CommonReqHeaders"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public TResponse PerformActionForMyAccount<TResponse>(EHttpRestVerb verb, string requestUri, Dictionary<string,
            string> requestHeaders, List<KeyValuePair<string, string>> requestBody, Dictionary<string, string> CommonReqHeaders,
            out string errorCode) where TResponse : class
        {
            HttpResponseMessage response = null;
            TResponse responseData = default;
            errorCode = RestFrameworkConstants.UnknownErrorCode;
            _logger.Debug($"PerformActionForMyAccount : {verb} for URL : {requestUri}");
            try
            {
                requestHeaders = GetRequestHeaders(requestHeaders, CommonReqHeaders);
                _logger.Debug($" GetResponse string for URL : {requestUri}");
                // A factory client is built with the merged headers as its defaults, and
                // AddOptionalHeaders below may give it a user agent. The request itself goes
                // through the wrapper with the same header dictionary. The body that follows is
                // application/x-www-form-urlencoded: for example, the pairs (a,1) and (b,x y)
                // become a=1&b=x+y. A null list throws ArgumentNullException.
                HttpClient client = CreateHttpClient(requestHeaders);
                using HttpRequestMessage requestMessage = new HttpRequestMessage
                {
                    RequestUri = new Uri(requestUri),
                    Method = new HttpMethod(verb.ToString()),
                    Content = new FormUrlEncodedContent(requestBody)
                };

                // Adds the default user agent only when the merged headers lack the user-agent
                // key.
                AddOptionalHeaders(requestHeaders, client);
                // There is no Task.Run here: the wrapper's task is waited on directly through
                // GetAsyncResult.
                response = _httpClientWrapper.SendAsync(requestMessage, requestHeaders).GetAsyncResult();

                // No null check precedes these lines. A null response is logged as NULL, then
                // EnsureSuccessStatusCode throws NullReferenceException into the general catch,
                // leaving errorCode unknown.
                LogContent(response, "PerformActionForMyAccount>>Response:");
                response.EnsureSuccessStatusCode();
                responseData = JsonSerializer.Deserialize<TResponse>(response.Content.ReadAsStreamAsync().ConfigureAwait(false).
                                    GetAwaiter().GetResult(), UnescapedSerializerOption);
                errorCode = string.Empty;
            }
            catch (HttpRequestException)
            {
                // On this path the error code is the description from the body parsed as
                // ErrorMessage, not ErrorResponse.Code. It becomes UnknownErrorCode when no
                // description is present.
                errorCode = LogHttpReqExceptionAndGetErrorDescription(response);
            }
            catch (Exception exception)
            {
                _logger.Error($@"Error in {nameof(PerformActionForFileUpload)} Method with message : {exception.Message}");
            }

            return responseData;
        }

        /// <summary>
        /// Calls the POST REST web request with the passed URI and request DTO
        /// </summary>
        /// <typeparam name="TRequest"></typeparam>
        /// <typeparam name="TResponse"></typeparam>
        /// <param name="verb"></param>
        /// <param name="requestUri"></param>
        /// <param name="requestHeaders"></param>
        /// <param name="requestDto"></param>
        /// <param name="CommonReqHeaders"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public TResponse PerformAction<TRequest, TResponse>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders,
            TRequest requestDto, Dictionary<string, string> CommonReqHeaders, out string errorCode) where TResponse : class
        {
            // Shares GetPerformActionResponse with the overload below and discards its error
            // message.
            return GetPerformActionResponse<TRequest, TResponse>(verb, requestUri, requestHeaders, requestDto, CommonReqHeaders, out errorCode,
                out _);
        }

        public TResponse PerformAction<TRequest, TResponse>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders,
            TRequest requestDto, Dictionary<string, string> CommonReqHeaders, out string errorCode,
            out string errorMessage) where TResponse : class
        {
            // Same request path, but errorMessage carries ErrorResponse.Message from a failed
            // response body, or is empty.
            return GetPerformActionResponse<TRequest, TResponse>(verb, requestUri, requestHeaders, requestDto,
                CommonReqHeaders, out errorCode, out errorMessage);
        }

        /// <summary>
        /// PerformAction
        /// </summary>
        /// <param name="verb"></param>
        /// <param name="requestUri"></param>
        /// <param name="requestHeaders"></param>
        /// <param name="requestBody"></param>
        /// <param name="CommonReqHeaders"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public string PerformAction(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders,
            string requestBody, Dictionary<string, string> CommonReqHeaders, out string errorCode)
        {
            HttpResponseMessage response = null;
            errorCode = RestFrameworkConstants.UnknownErrorCode;
            try
            {
                requestHeaders = GetRequestHeaders(requestHeaders, CommonReqHeaders);
                _logger.Debug($"PerformAction(string-content) : {verb} for URL : {requestUri}");
                LogContent(requestBody, "PerformAction(string-content)>>Request:");
                Task.Run(async () =>
               {
                   // requestBody is sent as UTF-8 text. The media type is taken from the
                   // Content-Type header entry, or application/json when there is none. A null
                   // body throws ArgumentNullException and ends in the general catch.
                   string contentType = GetContentType(requestHeaders);
                   using HttpRequestMessage requestMessage = new HttpRequestMessage
                   {
                       RequestUri = new Uri(requestUri),
                       Method = new HttpMethod(verb.ToString()),
                       Content = new StringContent(requestBody, System.Text.Encoding.UTF8,
                           contentType)
                   };
                   response = await _httpClientWrapper.SendAsync(requestMessage, requestHeaders);
               }).GetAsyncResult();

                if (response != null)
                {
                    LogContent(response, "PerformAction(string-content)>>Response:");
                    response.EnsureSuccessStatusCode();
                    // Returns the body text as is. An empty success body and any failure both give
                    // an empty string, so only errorCode separates them.
                    string result = response.Content.ReadAsStringAsync().GetAsyncResult();
                    errorCode = string.Empty;
                    return result;
                }
            }
            catch (HttpRequestException httpRequestException)
            {
                _logger.Error(httpRequestException.Message);
                errorCode = LogHttpReqExceptionAndGetErrorCode(response);
            }
            catch (Exception exception)
            {
                _logger.Error($"Error in {nameof(PerformAction)} Method with message : {exception.Message}");
            }

            return string.Empty;
        }

        /// <summary>
        /// Performs the action sends request DTO as content and gets response from response header
        /// </summary>
        /// <typeparam name="TRequest"></typeparam>
        /// <param name="verb"></param>
        /// <param name="requestUri"></param>
        /// <param name="requestHeaders"></param>
        /// <param name="requestDto"></param>
        /// <param name="headerName"></param>
        /// <param name="CommonReqHeaders"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public string PerformActionAndGetResponseHeader<TRequest>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders,
            TRequest requestDto, string headerName, Dictionary<string, string> CommonReqHeaders, out string errorCode)
        {
            HttpResponseMessage response = null;
            errorCode = RestFrameworkConstants.UnknownErrorCode;
            try
            {
                requestHeaders = GetRequestHeaders(requestHeaders, CommonReqHeaders);
                _logger.Debug($"PerformAction : {verb} for URL : {requestUri} | Header : {headerName}");
                // LogContent serializes non-primitive DTOs with default JSON options. The logged
                // text can therefore differ in escaping from the relaxed-escaping body that is
                // actually sent.
                LogContent(requestDto, "PerformActionAndGetResponseHeader>>Request:");
                Task.Run(async () =>
                  {
                      string contentType = GetContentType(requestHeaders);
                      using HttpRequestMessage requestMessage = new HttpRequestMessage
                      {
                          RequestUri = new Uri(requestUri),
                          Method = new HttpMethod(verb.ToString()),
                          Content = new StringContent(JsonSerializer.Serialize(requestDto, UnescapedSerializerOption),
                              System.Text.Encoding.UTF8, contentType)
                      };

                      response = await _httpClientWrapper.SendAsync(requestMessage, requestHeaders);
                  }).GetAsyncResult();

                if (response != null)
                {
                    LogContent(response, "PerformActionAndGetResponseHeader>>Response:");
                    response.EnsureSuccessStatusCode();

                    string responseHeader = null;
                    // Only response headers are searched. Content headers such as Content-Type or
                    // Content-Length sit on response.Content.Headers, so asking for them here
                    // gives null. When a header has several values, the first one is returned.
                    if (response.Headers.TryGetValues(headerName, out IEnumerable<string> values))
                    {
                        responseHeader = values.FirstOrDefault();
                    }
                    _logger.Debug("< PerformAction - " + verb.ToString());
                    errorCode = string.Empty;
                    // A success with the header absent returns null with errorCode empty. A
                    // failure also returns null but with a code, so errorCode is what separates
                    // them.
                    return responseHeader;
                }
            }
            catch (HttpRequestException httpRequestException)
            {
                _logger.Error(httpRequestException.Message);
                errorCode = LogHttpReqExceptionAndGetErrorCode(response);
            }
            catch (Exception exception)
            {
                _logger.Error($"Error in VerbAction({verb}) Method : {exception.Message}");
            }
            return null;
        }

        /// <summary>
        /// Performs the action sends request DTO as content and gets response
        /// </summary>
        /// <typeparam name="TRequest"></typeparam>
        /// <param name="verb"></param>
        /// <param name="requestUri"></param>
        /// <param name="requestHeaders"></param>
        /// <param name="requestDto"></param>
        /// <param name="CommonReqHeaders"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public string PerformActionAndGetResponseString<TRequest>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders,
            TRequest requestDto, Dictionary<string, string> CommonReqHeaders, out string errorCode)
        {
            HttpResponseMessage response = null;
            errorCode = RestFrameworkConstants.UnknownErrorCode;
            var responseRawString = string.Empty;
            try
            {
                requestHeaders = GetRequestHeaders(requestHeaders, CommonReqHeaders);
                // Delegates to the DownloadResponse overload with the DTO serialized to JSON and
                // keeps only its Content. That overload catches its own failures and sets
                // errorCode, so the handlers below only see errors from header merging or
                // serialization.
                responseRawString = PerformActionAndGetResponseString(requestUri, verb, requestHeaders, JsonSerializer.Serialize(requestDto, UnescapedSerializerOption), out errorCode)?.Content;
            }
            catch (HttpRequestException httpRequestException)
            {
                _logger.Error(httpRequestException.Message);
                errorCode = LogHttpReqExceptionAndGetErrorCode(response);
            }
            catch (Exception exception)
            {
                _logger.Error($"Error in VerbAction({verb}) Method : {exception.Message}");
            }

            return responseRawString;
        }

        /// <summary>
        /// Performs the action sends request DTO as content and gets response
        /// </summary>
        /// <param name="verb"></param>
        /// <param name="requestUri"></param>
        /// <param name="requestHeaders"></param>
        /// <param name="requestBody"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public DownloadResponse PerformActionAndGetResponseString(string requestUri, EHttpRestVerb verb,
            Dictionary<string, string> requestHeaders, string requestBody, out string errorCode)
        {
            _logger.Debug($">> PerformActionAndGetResponseString - {verb} : {requestUri}");
            errorCode = RestFrameworkConstants.UnknownErrorCode;
            HttpResponseMessage response = null;
            // Returned even on failure. Content, headers, StatusCode and DownloadStatus are filled
            // only after a success status, so callers check DownloadStatus or errorCode.
            DownloadResponse responseData = new DownloadResponse();

            try
            {
                // Headers are used exactly as passed: no common headers are merged. A null
                // dictionary makes GetContentType throw, which ends in the general catch.
                Task.Run(async () =>
                  {
                      LogContent(requestBody, "PerformActionAndGetResponseString >> Request:");
                      string contentType = GetContentType(requestHeaders);
                      using HttpRequestMessage requestMessage = new HttpRequestMessage
                      {
                          RequestUri = new Uri(requestUri),
                          Method = new HttpMethod(verb.ToString()),
                          Content = new StringContent(requestBody, System.Text.Encoding.UTF8, contentType)
                      };
                      response = await _httpClientWrapper.SendAsync(requestMessage, requestHeaders);
                  }).GetAsyncResult();

                if (response != null)
                {
                    LogContent(response, "PerformActionAndGetResponseString >> Response:");
                    response.EnsureSuccessStatusCode();

                    var result = response.Content.ReadAsStreamAsync().GetAsyncResult();
                    // A null stream gives null Content. Otherwise the full body is read as text,
                    // with StreamReader's default UTF-8 decoding and byte-order-mark detection.
                    responseData.Content = result == null ? null : new StreamReader(result).ReadToEnd();

                    // Each response header name maps to its first value only. Content headers are
                    // not part of response.Headers, so they do not appear in this dictionary.
                    responseData.ResponseHeaders = response.Headers.ToDictionary(k => k.Key, v => v.Value.FirstOrDefault());

                    responseData.StatusCode = response.StatusCode;

                    responseData.DownloadStatus = true;

                    _logger.Debug($"<< PerformActionAndGetResponseString - {verb}");
                    errorCode = string.Empty;
                }
            }
            catch (HttpRequestException ex)
            {
                _logger.Error(ex.Message);
                errorCode = LogHttpReqExceptionAndGetErrorCode(response);
            }
            catch (Exception exception)
            {
                _logger.Error($"Error in VerbAction({verb}) Method : {exception.Message}");
            }

            return responseData;

        }

        /// <summary>
        /// Performs a SOAP Action
        /// </summary>
        /// <param name="verb"></param>
        /// <param name="requestUri"></param>
        /// <param name="content"></param>
        /// <param name="requestHeaders"></param>
        /// <param name="CommonReqHeaders"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public string PerformSoapAction(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders,
            string content, Dictionary<string, string> CommonReqHeaders, out string errorCode)
        {
            HttpResponseMessage response = null;
            _logger.Debug(">> PerformSoapAction(StringContent) - " + verb.ToString() + " : " + requestUri);
            string result = string.Empty;
            errorCode = RestFrameworkConstants.UnknownErrorCode;
            try
            {
                requestHeaders = GetRequestHeaders(requestHeaders, CommonReqHeaders);
                // This path skips the wrapper. It builds its own client from the factory, with the
                // merged headers as defaults, and sends through it directly.
                Task.Run(async () =>
                  {
                      var httpClient = CreateHttpClient(requestHeaders);
                      using HttpRequestMessage requestMessage = new HttpRequestMessage { Method = new HttpMethod(verb.ToString()) };
                      var requestUrl = new Uri(requestUri);
                      // BaseAddress is set to the full URI. Because the request also carries that
                      // absolute URI, the absolute one is what gets sent.
                      httpClient.BaseAddress = requestUrl;
                      var request = new HttpRequestMessage
                      {
                          RequestUri = requestUrl,
                          Method = new HttpMethod(verb.ToString()),
                          Content = new StringContent(content, System.Text.Encoding.UTF8,
                              "text/xml")
                      };
                      // StringContent already produces text/xml with a UTF-8 charset; this
                      // explicit parse sets the header to exactly text/xml; charset=utf-8, the
                      // SOAP 1.1 media type. It must be set on the content because
                      // CreateHttpClient cannot carry content headers.
                      request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse("text/xml; charset=utf-8");
                      // Logging a request message goes through JsonSerializer. If that
                      // serialization fails, LogContent swallows the error, so the send still
                      // happens.
                      LogContent(request, "PerformSoapAction>>Request:");
                      response = await httpClient.SendAsync(request);

                  }).GetAsyncResult();

                if (response != null)
                {
                    LogContent(response, "PerformSoapAction>>Response:");
                    response.EnsureSuccessStatusCode();
                    result = response.Content.ReadAsStringAsync().GetAsyncResult();
                    errorCode = string.Empty;
                    _logger.Debug("<< PerformSoapAction - " + verb.ToString());
                }
            }
            catch (HttpRequestException httpRequestException)
            {
                _logger.Error(httpRequestException.Message);
                errorCode = LogHttpReqExceptionAndGetErrorCode(response);
            }
            catch (Exception exception)
            {
                _logger.Error("Error in PerformAction Method with message : " + exception.Message);
            }

            return result;
        }

        /// <summary>
        /// Calls the REST service with SOAP envelope as request content and returns response
        /// </summary>
        /// <typeparam name="TResponse"></typeparam>
        /// <param name="verb"></param>
        /// <param name="requestUri"></param>
        /// <param name="requestHeaders"></param>
        /// <param name="content"></param>
        /// <param name="CommonReqHeaders"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>

        public TResponse PerformSoapAction<TResponse>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders,
            string content, Dictionary<string, string> CommonReqHeaders, out string errorCode) where TResponse : class
        {
            var result = PerformSoapAction(verb, requestUri, requestHeaders, content, CommonReqHeaders, out errorCode);
            // The XML text is turned into TResponse by the TryXmlDeserialize extension. An empty
            // result or a failed parse returns null, while errorCode reflects only the HTTP call,
            // so it can be empty even when null comes back.
            if (!string.IsNullOrEmpty(result) && result.TryXmlDeserialize(out TResponse response, false))
            {
                return response;
            }
            return default;
        }

        /// <summary>
        /// Method to download file using release micro service
        /// </summary>
        /// <param name="requestUri"></param>
        /// <param name="fileName"></param>
        /// <param name="verb"></param>
        /// <param name="requestHeaders"></param>
        /// <param name="requestBody"></param>
        /// <param name="errorCode"></param>
        /// <param name="jsonSerialize"></param>
        /// <returns></returns>
        public Dictionary<string, string> DownloadContent<TRequest>(string requestUri, string fileName,
            EHttpRestVerb verb, Dictionary<string, string> requestHeaders, TRequest requestBody, out string errorCode, bool jsonSerialize = true)
        {
            HttpResponseMessage response = null;
            errorCode = RestFrameworkConstants.UnknownErrorCode;
            // This local is written inside the lambda and copied to errorCode after the wait,
            // because an out parameter cannot be captured by a lambda.
            string responseErrorCode = errorCode;
            // Starts empty and is replaced by the wrapper's header dictionary. If the call throws
            // before the download returns, the result is this empty dictionary rather than null.
            Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
            try
            {
                _logger.Debug($">> {nameof(DownloadContent)} - {verb} : {requestUri}");
                Task.Run(async () =>
                {
                    // With jsonSerialize true, a non-null body becomes JSON, so the string abc is
                    // sent with its quotes as "abc". Otherwise ToString is used, so a string
                    // passes through unchanged and a null body gives null.
                    string contentData = (requestBody != null && jsonSerialize) ? JsonSerializer.Serialize(requestBody, UnescapedSerializerOption) : requestBody?.ToString();

                    using HttpRequestMessage requestMessage = new HttpRequestMessage
                    {
                        RequestUri = new Uri(requestUri),
                        Method = new HttpMethod(verb.ToString()),
                    };

                    // No content is attached for a null or empty body, so bodiless downloads carry
                    // no content at all.
                    if (!string.IsNullOrEmpty(contentData))
                    {
                        // Without an explicit media type, StringContent sends text/plain with a
                        // UTF-8 charset.
                        requestMessage.Content = new StringContent(contentData);
                    }
                    LogContent(requestBody, "DownloadContent>>Request:");
                    // The wrapper is given the URI, the target file name, the headers, the verb and
                    // the body, and it reports success through DownloadStatus.
                    var responseData = await _httpClientWrapper.DownloadFileAsync(requestUri, fileName, requestHeaders, requestMessage.Method, requestMessage.Content);
                    responseHeaders = responseData.ResponseHeaders;

                    _logger.Debug($"<< {nameof(DownloadContent)} - {verb}");
                    // Only DownloadStatus decides success. A false status keeps the unknown code
                    // and is logged at debug level only.
                    if (responseData.DownloadStatus) {
                        _logger.Info("Download Success.");
                        responseErrorCode = string.Empty;
                    }
                    else
                    {
                        _logger.Debug($"Failed to download content from {requestUri}.");
                    }
                }).GetAsyncResult();

                errorCode = responseErrorCode;
            }
            catch (HttpRequestException)
            {
                // Here response is still null, so the helper chain finds no body and returns
                // UnknownErrorCode.
                errorCode = LogHttpReqExceptionAndGetErrorCode(response);
            }
            catch (Exception exception)
            {
                _logger.Error($"Error in VerbAction({verb}) Method : {Utilities.ExtensionUtility.MaskIpAddress(exception.Message, true, true, true)}");
            }

            return responseHeaders;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Adds a user agent to the client's defaults only when the caller's headers lack the
        /// RestFrameworkConstants user-agent key. The Project setting is parsed into EProjectType,
        /// with Client passed as the fallback, and the result fills
        /// ApplicationProperties.UserAgentValue's format string.
        /// </summary>
        private static void AddOptionalHeaders(Dictionary<string, string> requestHeaders, HttpClient client)
        {
            var configurationRoot = RestFrameworkConstants.GetConfigurationRoot();
            // add default user-agent if not specified in headers
            if (!requestHeaders.ContainsKey(RestFrameworkConstants.UserAgentHeaderKey))
            {
                _ = client.DefaultRequestHeaders.TryAddWithoutValidation(RestFrameworkConstants.UserAgentHeaderKey, string.Format(ApplicationProperties.UserAgentValue,
                    EnumUtility<EProjectType>.TryParse(configurationRoot["Project"], EProjectType.Client)));
            }
        }

        /// <summary>
        /// This method logs HTTP Web Request contents
        /// </summary>
        /// <param name="data">Object of the data which is need to be logged. Supports primitive, string and complex types. </param>
        /// <param name="additionalContent">Additional contents which is need to be logged.</param>
        private void LogContent(object data, string additionalContent = "")
        {
            try
            {
                // This check runs first, so null data is noted at debug level even when web
                // request logging is switched off.
                if (data == null)
                {
                    _logger.Debug("Log Content : Data is NULL.");
                    return;
                }

                if (_appConfiguration.GetSection("EnableWebRequestLogging") == null)
                {
                    return;
                }

                // Logging happens only when the value parses as boolean true. bool.TryParse
                // ignores case and surrounding whitespace, so True enables it, while yes, 1 or a
                // missing value do not.
                string rawValue = _appConfiguration["EnableWebRequestLogging"];

                if (!bool.TryParse(rawValue, out bool isWebRequestLoggingEnabled) || !isWebRequestLoggingEnabled)
                {
                    return;
                }

                // check if data is primitive or string
                if (data.GetType().IsPrimitive || data is string)
                {
                    _logger.Debug($"{additionalContent}{data}");
                    return;
                }

                // A response is logged by reading its body as text; any other object is serialized
                // to JSON.
                var result = string.Empty;
                // check response message if content should be read asynchronously
                if (data is HttpResponseMessage message)
                {
                    // read content in asynchronous
                    result = message.Content.ReadAsStringAsync().GetAsyncResult();
                }
                else
                {
                    result = JsonSerializer.Serialize(data);
                }

                _logger.Debug($"{additionalContent}{result}");
            }
            catch (Exception exception)
            {
                // Every failure here is caught and logged, so logging cannot break the request
                // that called it.
                _logger.Error("Failed to log exception. " + exception.Message);
            }
        }

        /// <summary>
        /// Gets exception message from the content of a failed response
        /// </summary>
        /// <param name="httpResponseMessage">An instance of <see cref="HttpResponseMessage"/></param>
        /// <returns>exception message as <see cref="string"/></returns>
        private static string GetHttpReqExceptionMessage(HttpResponseMessage httpResponseMessage)
        {
            try
            {
                // With a null response this throws NullReferenceException, which is caught below
                // and gives an empty string. That empty string is what the error parsers see after
                // a failed send.
                return httpResponseMessage.Content.ReadAsStringAsync().GetAsyncResult();
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to get exception message. " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets Error Response object from API as <see cref="ErrorResponse"/>
        /// </summary>
        /// <param name="errorMessage">Error message received from API</param>
        /// <returns>An instance of <see cref="ErrorResponse"/></returns>
        private static ErrorResponse GetErrorResponse(string errorMessage)
        {
            ErrorResponse errorResponse = default;
            try
            {
                _logger.Error($"Web Exception occurred. Raw Message : {errorMessage}");
                // An empty string makes Deserialize throw JsonException; the catch logs it and the
                // fallback below returns UnknownErrorCode. The text null deserializes to null,
                // passes through the Azure helper unchanged, and reading Code then throws, which
                // leads to the same fallback.
                errorResponse =
                    JsonSerializer.Deserialize<ErrorResponse>(errorMessage);
                // If the body parsed but had no Code, a second parse as AzureErrorResponse may
                // supply one.
                errorResponse = GetAzureErrorResponseIfRestApiErrorCodeIsEmpty(errorResponse, errorMessage);
                if (!string.IsNullOrEmpty(errorResponse.Code))
                {
                    _logger.Error($"Web Exception occurred while calling API with error-code: {errorResponse.Code}");
                }
            }
            catch (Exception exception)
            {
                _logger.Error($"Web Exception occurred while calling API. Error: {exception.Message}");
            }

            // Ensures a non-null result whose Code is either the body's code or UnknownErrorCode,
            // so callers can read Code without checks.
            if (errorResponse == null || string.IsNullOrEmpty(errorResponse.Code))
            {
                errorResponse = new ErrorResponse {Code = RestFrameworkConstants.UnknownErrorCode};
            }
            return errorResponse;
        }

        /// <summary>
        /// Used only by LogHttpReqExceptionAndGetErrorDescription, which PerformActionForMyAccount
        /// calls. It reads the body as ErrorMessage instead of ErrorResponse.
        /// </summary>
        private static ErrorMessage GetErrorDescription(string errorMessage)
        {
            // If parsing throws, or the body is JSON null or has no description, the description
            // becomes "Unknown", so a failure never reads as success.
            var errorResponse = new ErrorMessage { ErrorDescription = string.Empty };
            try
            {
                _logger.Error("Web Exception occurred. Raw Message : " + errorMessage);
                errorResponse =
                    JsonSerializer.Deserialize<ErrorMessage>(errorMessage) ?? errorResponse;
                if (!string.IsNullOrEmpty(errorResponse.ErrorDescription))
                {
                    _logger.Error("Web Exception occurred while calling API with error-code: " + errorResponse.ErrorDescription);
                }
            }
            catch (Exception exception)
            {
                _logger.Error("Web Exception occurred while calling API. Error: " + exception.Message);
            }

            if (string.IsNullOrEmpty(errorResponse.ErrorDescription))
            {
                errorResponse.ErrorDescription = RestFrameworkConstants.UnknownErrorCode;
            }
            return errorResponse;
        }

        /// <summary>
        /// Copies an Azure-style error onto the REST error object in place: StatusCode becomes
        /// Code, Message stays Message and ActivityId becomes RequestId. This happens only when the
        /// REST parse gave an object with an empty Code and the Azure parse gives a non-empty
        /// StatusCode; otherwise the input is returned untouched. A JsonException from the second
        /// parse propagates to GetErrorResponse's catch.
        /// </summary>
        private static ErrorResponse GetAzureErrorResponseIfRestApiErrorCodeIsEmpty(ErrorResponse restApiErrorResponse, string receivedErrorMessage)
        {
            if (restApiErrorResponse != null && string.IsNullOrEmpty(restApiErrorResponse.Code))
            {
                var azureErrorResponse =
                    JsonSerializer.Deserialize<AzureErrorResponse>(receivedErrorMessage);
                if (azureErrorResponse != null && !string.IsNullOrEmpty(azureErrorResponse.StatusCode))
                {
                    restApiErrorResponse.Code = azureErrorResponse.StatusCode;
                    restApiErrorResponse.Message = azureErrorResponse.Message;
                    restApiErrorResponse.RequestId = azureErrorResponse.ActivityId;
                }
            }

            return restApiErrorResponse;
        }

        private HttpClient CreateHttpClient(Dictionary<string, string> requestHeaders)
        {
            var client = _httpClientFactory.CreateClient(Microsoft.Extensions.Options.Options.DefaultName);
            // Clear removes any defaults from the named client configuration, so only the caller's
            // headers remain.
            client.DefaultRequestHeaders.Clear();
            foreach (var requestHeader in requestHeaders)
            {
                // TryAddWithoutValidation skips format checks, but it still returns false for
                // content headers such as Content-Type, which are dropped here without notice. A
                // content type therefore has to be set on the request content.
                client.DefaultRequestHeaders.TryAddWithoutValidation(requestHeader.Key, requestHeader.Value);
            }
            return client;
        }

        /// <summary>
        /// Gets the content-type from request headers provided
        /// </summary>
        /// <param name="requestHeaders">an instance of <see cref="Dictionary<string, string>"/></param>
        /// <returns>content-type string</returns>
        private static string GetContentType(Dictionary<string, string> requestHeaders)
        {
            // The lookup uses the dictionary's own comparer. With the default ordinal comparer, a
            // key spelled content-type is not found and application/json is used.
            return !requestHeaders.TryGetValue("Content-Type", out var contentType)
                ? "application/json"
                : contentType;
        }

        /// <summary>
        /// Logs HttpRequestException and return it's error code
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private static string LogHttpReqExceptionAndGetErrorCode(HttpResponseMessage response)
        {
            // Chains the helpers: body text, then an ErrorResponse parse with the Azure fallback,
            // then its Code. The result is the body's code or UnknownErrorCode.
            return GetErrorResponse(GetHttpReqExceptionMessage(response)).Code;
        }

        /// <summary>
        /// Logs HttpRequestException and return it's error message
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private static string LogHttpReqExceptionAndGetErrorMessage(HttpResponseMessage response)
        {
            // Parses the body again and returns Message, which may be null or empty even when a
            // code was found. GetPerformActionResponse calls both this and the code helper, so the
            // raw body is parsed and logged twice.
            return GetErrorResponse(GetHttpReqExceptionMessage(response)).Message;
        }

        /// <summary>
        /// Logs HttpRequestException and return it's error description
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private static string LogHttpReqExceptionAndGetErrorDescription(HttpResponseMessage response)
        {
            // Returns the parsed description or UnknownErrorCode; used only on the form-post path.
            return GetErrorDescription(GetHttpReqExceptionMessage(response)).ErrorDescription;
        }

        /// <summary>
        /// Method to get request headers with common headers
        /// </summary>
        /// <param name="requestHeaders">Request Headers</param>
        /// <param name="CommonReqHeaders">Common Headers</param>
        /// <returns>Instance of<see cref="Dictionary<string, string>"/>></returns>
        private static Dictionary<string, string> GetRequestHeaders(Dictionary<string, string> requestHeaders, Dictionary<string, string> CommonReqHeaders)
        {
            // requestHeaders must be non-null, since the clientType check always reads it and a
            // null throws NullReferenceException. Existing request keys always win over common
            // values. Key matching follows the dictionary's comparer, so under the default ordinal
            // comparer clientType and ClientType are different keys.
            _logger.Debug(" Adding Common Headers");
            //if headers are passed add common headers along with request headers
            if (CommonReqHeaders != null)
            {
                CommonReqHeaders.TryGetValue("ClientVersion", out string clientVersion);
                CommonReqHeaders.TryGetValue("DeviceID", out string deviceID);
                CommonReqHeaders.TryGetValue("SubClientType", out string subClientType);
                // Missing common values come back from TryGetValue as null and are added as null
                // header values. The install ID is derived from the device ID even when the
                // request already has an InstallId.
                string installID = CommonUtility.GetInstallIdfrServiceTag(deviceID);
                //add common headers with out overwriting existing values
                if (!requestHeaders.ContainsKey("ClientVersion"))
                { requestHeaders.TryAdd("ClientVersion", clientVersion); }
                // SubClientType is upper-cased, so it must be present in CommonReqHeaders whenever
                // the request lacks it; otherwise a NullReferenceException reaches the caller's
                // general catch. A value of web, for example, is sent as WEB, while UserAgent
                // below is formatted with the original web.
                if (!requestHeaders.ContainsKey("SubClientType"))
                { requestHeaders.TryAdd("SubClientType", subClientType.ToUpperInvariant()); }
                if (!requestHeaders.ContainsKey("DeviceID"))
                { requestHeaders.TryAdd("DeviceID", deviceID); }
                if (!requestHeaders.ContainsKey("InstallId"))
                { requestHeaders.TryAdd("InstallId", installID); }
                // UserAgent is added with Add rather than TryAdd; the ContainsKey check before it
                // keeps Add from throwing on a duplicate.
                if (!requestHeaders.ContainsKey("UserAgent"))
                { requestHeaders.Add("UserAgent", string.Format(ApplicationProperties.UserAgentValue, subClientType)); }
            }
            //adding clientType with default value if not present
            if (!requestHeaders.ContainsKey("clientType"))
            { requestHeaders.TryAdd("clientType", "SAAGENT"); }

            // The caller's dictionary is modified in place and the same instance is returned, so
            // added headers stay in the dictionary the caller passed and are seen again on any
            // later call with it.
            return requestHeaders;
        }

        /// <summary>
        /// Shared by both generic PerformAction overloads. It merges headers, serializes the DTO to
        /// JSON with relaxed escaping, sends it with the Content-Type from the headers (default
        /// application/json) and deserializes the reply into TResponse. On a non-success status,
        /// both the code and the message are taken from the body; on any other exception, the code
        /// stays unknown and the message empty.
        /// </summary>
        private TResponse GetPerformActionResponse<TRequest, TResponse>(EHttpRestVerb verb, string requestUri,
            Dictionary<string, string> requestHeaders, TRequest requestDto, Dictionary<string, string> CommonReqHeaders, out string errorCode,
            out string errorMessage) where TResponse : class
        {
            TResponse responseData = default;
            HttpResponseMessage response = null;
            errorCode = RestFrameworkConstants.UnknownErrorCode;
            errorMessage = string.Empty;
            try
            {
                requestHeaders = GetRequestHeaders(requestHeaders, CommonReqHeaders);
                _logger.Debug($"PerformAction : {verb} for URL : {requestUri}");
                LogContent(requestDto, "PerformAction>>Request:");
                Task.Run(async () =>
                  {
                      string contentType = GetContentType(requestHeaders);
                      using HttpRequestMessage requestMessage = new HttpRequestMessage
                      {
                          RequestUri = new Uri(requestUri),
                          Method = new HttpMethod(verb.ToString()),
                          Content = new StringContent(JsonSerializer.Serialize(requestDto, UnescapedSerializerOption),
                              System.Text.Encoding.UTF8, contentType)
                      };
                      response = await _httpClientWrapper.SendAsync(requestMessage, requestHeaders);
                  }).GetAsyncResult();

                if (response != null)
                {
                    LogContent(response, "PerformAction>>Response:");
                    response.EnsureSuccessStatusCode();
                    // A body of JSON null gives a null result with both error fields empty, so
                    // errorCode alone cannot tell it apart from a successful empty payload.
                    responseData = JsonSerializer.Deserialize<TResponse>(response.Content.ReadAsStreamAsync().GetAsyncResult(), UnescapedSerializerOption);
                    errorCode = string.Empty;
                    errorMessage = string.Empty;
                }
            }
            catch (HttpRequestException httpRequestException)
            {
                _logger.Error(httpRequestException.Message);
                errorCode = LogHttpReqExceptionAndGetErrorCode(response);
                errorMessage = LogHttpReqExceptionAndGetErrorMessage(response);
            }
            catch (Exception exception)
            {
                _logger.Error("Error in PerformAction Method with message : " + exception.Message);
            }

            return responseData;
        }
        #endregion
    }
}
