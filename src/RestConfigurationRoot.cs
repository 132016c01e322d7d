/*
 * Wraps an IConfigurationRoot so it can be registered and injected through IRestConfigurationRoot;
 * only this assembly can replace it later.
 */
using Microsoft.Extensions.Configuration;

namespace Torritix.SupportAssist.Client.RestFramework
{
    public class RestConfigurationRoot : IRestConfigurationRoot
    {
        public IConfigurationRoot Configuration { get; internal set; }

        public RestConfigurationRoot(IConfigurationRoot configurationRoot)
        {
            Configuration = configurationRoot;
        }
    }
}
