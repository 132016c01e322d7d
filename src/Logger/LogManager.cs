using System;

namespace Torritix.SupportAssist.Client.Logger
{
    public static class LogManager
    {
        /// <summary>
        /// Gets a logger that names the given type on each line.
        /// </summary>
        public static ILogger GetLogger(Type type)
        {
            return new TraceLogger(type.Name);
        }
    }
}
