/*
 * Gives the REST layer access to an IConfigurationRoot for reading settings.
 */
using Microsoft.Extensions.Configuration;

namespace Torritix.SupportAssist.Client.RestFramework
{
    internal interface IRestConfigurationRoot
    {
        IConfigurationRoot Configuration { get; }
    }
}
