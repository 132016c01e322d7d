/*
 * Declares the asynchronous HTTP calls the REST layer makes: a GET, sending a prepared request,
 * and a file download. Each call adds headers given as name/value pairs.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Torritix.SupportAssist.Client.RestFramework
{
    internal interface IHttpClientWrapper
    {
        Task<HttpResponseMessage> GetAsync(string requestUri, Dictionary<string, string> requestHeaders);

        Task<HttpResponseMessage> SendAsync(HttpRequestMessage httpRequestMessage, Dictionary<string, string> requestHeaders);

        Task<DownloadResponse> DownloadFileAsync(string requestUri, string fileName, Dictionary<string, string> requestHeaders, HttpMethod method, HttpContent content);
    }
}
