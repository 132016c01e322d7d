/*
 * Declares the blocking REST operations the client uses: typed and string responses, byte and
 * form-pair uploads, SOAP calls, header lookup and downloads. Every member except
 * CheckNetworkConnectivity hands back an error code through an out parameter instead of throwing
 * or returning a status. Most members take per-request headers plus a separate set of common
 * headers.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using Torritix.SupportAssist.Client.DomainModel;

namespace Torritix.SupportAssist.Client.RestFramework
{
    public interface IRestClient
    {
        ConnectivityResponse CheckNetworkConnectivity(string requestUri, HttpMethod httpMethod, Dictionary<string, string> requestHeaders);

        /// <summary>
        /// TResponse is limited to reference types here and in the other typed members.
        /// </summary>
        TResponse GetResponse<TResponse>(string requestUri, Dictionary<string, string> requestHeaders, Dictionary<string, string> CommonReqHeaders, out string errorCode) where TResponse : class;

        TResponse PerformActionForFileUpload<TResponse>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders, byte[] requestDto, Dictionary<string, string> CommonReqHeaders, out string errorCode) where TResponse : class;

        TResponse PerformAction<TRequest, TResponse>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders, TRequest requestDto, Dictionary<string, string> CommonReqHeaders, out string errorCode) where TResponse : class;

        /// <summary>
        /// Same as the overload above but also returns an error message alongside the code.
        /// </summary>
        TResponse PerformAction<TRequest, TResponse>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders, TRequest requestDto, Dictionary<string, string> CommonReqHeaders, out string errorCode, out string errorMessage) where TResponse : class;

        /// <summary>
        /// Takes the body as a ready string and returns the response as a string, with no typed
        /// conversion either way.
        /// </summary>
        string PerformAction(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders, string requestBody, Dictionary<string, string> CommonReqHeaders, out string errorCode);

        TResponse PerformActionForMyAccount<TResponse>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders, List<KeyValuePair<string, string>> requestBody, Dictionary<string, string> CommonReqHeaders, out string errorCode) where TResponse : class;

        TResponse PerformSoapAction<TResponse>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders, string content, Dictionary<string, string> CommonReqHeaders, out string errorCode) where TResponse : class;

        string PerformSoapAction(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders, string content, Dictionary<string, string> CommonReqHeaders, out string errorCode);

        string PerformActionAndGetResponseString<TRequest>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders, TRequest requestDto, Dictionary<string, string> CommonReqHeaders, out string errorCode);

        /// <summary>
        /// Unlike the generic overload above, the URI comes before the verb, no common headers are
        /// taken, and a DownloadResponse is returned instead of a string.
        /// </summary>
        DownloadResponse PerformActionAndGetResponseString(string requestUri, EHttpRestVerb verb, Dictionary<string, string> requestHeaders, string requestBody, out string errorCode);

        /// <summary>
        /// The string result is tied to the supplied header name rather than the response body.
        /// </summary>
        string PerformActionAndGetResponseHeader<TRequest>(EHttpRestVerb verb, string requestUri, Dictionary<string, string> requestHeaders, TRequest requestDto, string headerName, Dictionary<string, string> CommonReqHeaders, out string errorCode);

        /// <summary>
        /// Also returns the HTTP status code through a second out parameter, apart from the error
        /// code.
        /// </summary>
        string GetResponseString(string requestUri, Dictionary<string, string> requestHeaders, Dictionary<string, string> CommonReqHeaders, out string errorCode, out HttpStatusCode httpStatusCode);

        /// <summary>
        /// jsonSerialize defaults to true when callers omit it. Like the DownloadResponse overload,
        /// it takes no common headers.
        /// </summary>
        Dictionary<string, string> DownloadContent<TRequest>(string requestUri, string fileName, EHttpRestVerb verb, Dictionary<string, string> requestHeaders, TRequest requestBody, out string errorCode, bool jsonSerialize = true);
    }
}
