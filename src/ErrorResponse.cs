/*
 * Two shapes of error body that the client may deserialize, each mapping its properties to
 * camel-case JSON names for both the DataContract serializer and System.Text.Json. The string
 * properties other than the code start as empty strings, so a body that lacks them still yields
 * non-null values.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace Torritix.SupportAssist.Client.RestFramework
{
    /// <summary>
    /// Matches bodies with code, message and requestId fields; Code stays null when the field is
    /// absent.
    /// </summary>
    [DataContract]
    public class ErrorResponse
    {
        /// <summary>
        /// Error code
        /// </summary>
        [DataMember(Name = "code")]
        [JsonPropertyName("code")]
        public string Code { get; set; }

        /// <summary>
        /// Error message
        /// </summary>
        [DataMember(Name = "message")]
        [JsonPropertyName("message")]
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// Request Id
        /// </summary>
        [DataMember(Name = "requestId")]
        [JsonPropertyName("requestId")]
        public string RequestId { get; set; } = string.Empty;
    }

    /// <summary>
    /// Same idea for bodies keyed statusCode, message and activityId, with StatusCode kept as a
    /// string.
    /// </summary>
    [DataContract]
    public class AzureErrorResponse
    {
        /// <summary>
        /// Error code
        /// </summary>
        [DataMember(Name = "statusCode")]
        [JsonPropertyName("statusCode")]
        public string StatusCode { get; set; }

        /// <summary>
        /// Error message
        /// </summary>
        [DataMember(Name = "message")]
        [JsonPropertyName("message")]
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// Request Id
        /// </summary>
        [DataMember(Name = "activityId")]
        [JsonPropertyName("activityId")]
        public string ActivityId { get; set; } = string.Empty;
    }
}
