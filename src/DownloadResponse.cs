using System.Collections.Generic;
using System.Net;

namespace Torritix.SupportAssist.Client.RestFramework
{
    /// <summary>
    /// StatusCode is set only on failure; on success it keeps its default value of zero.
    /// </summary>
    public class DownloadResponse
    {
        /// <summary>
        /// Download Status - True : Passed / False : Failed
        /// </summary>
        public bool DownloadStatus { get; set; }

        /// <summary>
        /// Response headers
        /// </summary>
        public Dictionary<string, string> ResponseHeaders { get; set; }

        /// <summary>
        /// Content
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Status code
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }
    }
}
