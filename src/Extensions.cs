/*
 * Registers the REST client services and two named HttpClient configurations, one routed through
 * the system default proxy and one going direct, and provides a helper that streams a response
 * body to a file. Both message handlers resolve ICertificateUtility from the service provider when
 * a server certificate is validated, so that utility must be registered by the time a request
 * runs. HttpClientWrapper chooses between the two named clients using the constant names declared
 * here.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Json;
using Torritix.SupportAssist.Client.SecurityHelper;

namespace Torritix.SupportAssist.Client.RestFramework
{
    public static class Extensions
    {
        /// <summary>
        /// Names passed to IHttpClientFactory.CreateClient; they must match the names registered in
        /// AddRestClient to get the matching handler.
        /// </summary>
        internal const string HttpClientWithProxy = "HttpClientWithProxy";
        internal const string HttpClientWithoutProxy = "HttpClientWithoutProxy";

        public static IServiceCollection AddRestClient(this IServiceCollection services)
        {
            // TryAddSingleton keeps any ICertificateUtility or IRestConfigurationRoot already
            // registered, while the plain AddSingleton calls add a new registration each time this
            // runs.
            try
            {
                //NOTE: Never try to create ICertificateUtility inside AddRestClient method. DONT DO IT.
                services.TryAddSingleton<ICertificateUtility, CertificateUtility>();

                services.AddSingleton<IRestClient, RestClient>();

                services.AddHttpClient(HttpClientWithProxy, client => { })
                .ConfigurePrimaryHttpMessageHandler((serviceProvider) => { return CreateMessageHandlerWithProxy(serviceProvider); });

                services.AddHttpClient(HttpClientWithoutProxy, client => { })
                .ConfigurePrimaryHttpMessageHandler((serviceProvider) => { return CreateMessageHandlerWithoutProxy(serviceProvider); });


                // Reads applicationSettings.json once at registration time, and the resulting
                // instance is shared as a singleton.
                IRestConfigurationRoot restConfigurationRoot = new RestConfigurationRoot(RestFrameworkConstants.GetConfigurationRoot());

                services.TryAddSingleton(restConfigurationRoot);

                services.AddSingleton<IHttpClientWrapper, HttpClientWrapper>();
            }
            catch
            {
            }
            return services;
        }

        /// <summary>
        /// On a success status, copies the body into fileName and the first value of each response
        /// header; on a failure status, records the status code and writes no file. StatusCode
        /// stays at its default of 0 after a success, and callers compare it against their retry
        /// codes.
        /// </summary>
        public static async Task<DownloadResponse> DownloadFileTaskAsync(this HttpClient client, string uri, string fileName, HttpMethod method = null, HttpContent content = null)
        {
            DownloadResponse downloadResponse = new DownloadResponse() { DownloadStatus = false, ResponseHeaders = new Dictionary<string, string>() };
            // Each call sends a new message, so the direct retry can send the same verb and body.
            using var response = await client.SendAsync(new HttpRequestMessage(method ?? HttpMethod.Get, uri) { Content = content });
            if (response.IsSuccessStatusCode)
            {
                using (var contentStream = await response.Content.ReadAsStreamAsync())
                {
                    // Create truncates an existing file, so no old bytes stay after a shorter download.
                    using (FileStream outputFileStream = new FileInfo(fileName).Create())
                    {
                        await contentStream.CopyToAsync(outputFileStream);
                    }
                    downloadResponse.DownloadStatus = true;
                    if (response.Headers.Any())
                    {
                        foreach (var h in response.Headers)
                        {
                            downloadResponse.ResponseHeaders.Add(h.Key, h.Value.FirstOrDefault());
                        }
                    }
                    return downloadResponse;
                }
            }
            else
            {
                downloadResponse.DownloadStatus = false;
                downloadResponse.StatusCode = response.StatusCode;
            }

            return downloadResponse;
        }

        private static HttpClientHandler CreateMessageHandlerWithProxy(IServiceProvider serviceProvider)
        {
            // UseProxy is on only when a system default proxy exists; the certificate callback
            // returns false, rejecting the connection, when ICertificateUtility cannot be
            // resolved.
            return new HttpClientHandler()
            {
                ServerCertificateCustomValidationCallback =
                 (sender, certificate, chain, sslPolicyErrors) => serviceProvider.GetService<ICertificateUtility>()?.ValidateUrlCertificate(certificate, sslPolicyErrors, null) ?? false,
                UseProxy = WebRequest.DefaultWebProxy != null,
                Proxy = WebRequest.DefaultWebProxy
            };
        }

        private static HttpClientHandler CreateMessageHandlerWithoutProxy(IServiceProvider serviceProvider)
        {
            // Same certificate check as the proxy handler, but requests always connect directly.
            return new HttpClientHandler()
            {
                ServerCertificateCustomValidationCallback =
                 (sender, certificate, chain, sslPolicyErrors) => serviceProvider.GetService<ICertificateUtility>()?.ValidateUrlCertificate(certificate, sslPolicyErrors, null) ?? false,
                UseProxy = false,
                Proxy = null
            };
        }
    }
}
