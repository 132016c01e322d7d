/*
 * Carries an optional HTTP status code and a success flag for callers.
 */
using System.Net;

namespace Torritix.SupportAssist.Client.RestFramework
{
    public class ConnectivityResponse
    {
        public HttpStatusCode? StatusCode { get; set; }
        public bool IsSuccessStatusCode { get; set; }
    }
}
