/*
 * Holds shared header and error constants and builds configuration from applicationSettings.json.
 */
using Microsoft.Extensions.Configuration;

namespace Torritix.SupportAssist.Client.RestFramework
{
    internal static class RestFrameworkConstants
    {
        /// <summary>
        /// Initial error code value
        /// </summary>
        public const string UnknownErrorCode = "Unknown";

        public const string UserAgentHeaderKey = "User-Agent";

        public const string JWT3 = "JWT-3";

        public static IConfigurationRoot GetConfigurationRoot()
        {
            var configurationBuilder = new ConfigurationBuilder();

            // Builds a new configuration on each call; the file is not marked optional, so a
            // missing file makes Build throw.
            return configurationBuilder.AddJsonFile("applicationSettings.json").Build();
        }
    }
}
