using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace Torritix.SupportAssist.Client.DomainModel
{
    /// <summary>
    /// Error shape of the form-encoded account call: {"error": "...", "error_description": "..."}.
    /// </summary>
    [DataContract]
    public class ErrorMessage
    {
        /// <summary>
        /// Error description
        /// </summary>
        [DataMember(Name = "error_description")]
        [JsonPropertyName("error_description")]
        public string ErrorDescription { get; set; }
    }
}
