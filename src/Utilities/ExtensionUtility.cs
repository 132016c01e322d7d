using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Torritix.SupportAssist.Client.Logger;

namespace Torritix.SupportAssist.Client.Utilities
{
    public static class ExtensionUtility
    {
        private const string Mask = "***";

        private static readonly Regex IPv4Regex = new Regex(@"\b(?:\d{1,3}\.){3}\d{1,3}\b(?<port>:\d{1,5})?");

        // Full or "::"-compressed IPv6, with the port that follows a bracketed address.
        private static readonly Regex IPv6Regex = new Regex(
            @"(?<![\w:])(?:[0-9A-Fa-f]{1,4}(?::[0-9A-Fa-f]{1,4}){7}|(?:[0-9A-Fa-f]{1,4}(?::[0-9A-Fa-f]{1,4}){0,6})?::(?:[0-9A-Fa-f]{1,4}(?::[0-9A-Fa-f]{1,4}){0,6})?)(?![\w:])(?<port>\]:\d{1,5})?");

        private static ILogger _logger = LogManager.GetLogger(typeof(ExtensionUtility));

        /// <summary>
        /// Waits for the task; the original exception is thrown, not an AggregateException.
        /// </summary>
        public static void GetAsyncResult(this Task task)
        {
            task.ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Waits for the task and returns its result; the original exception is thrown, not an
        /// AggregateException.
        /// </summary>
        public static T GetAsyncResult<T>(this Task<T> task)
        {
            return task.ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Replaces each IP address in the text, and the port that follows a masked address, with ***.
        /// </summary>
        public static string MaskIpAddress(this string text, bool maskIPv4 = true, bool maskIPv6 = true, bool maskPort = true)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            if (maskIPv4)
            {
                text = IPv4Regex.Replace(text, match => Mask + MaskPort(match.Groups["port"].Value, ":", maskPort));
            }

            if (maskIPv6)
            {
                text = IPv6Regex.Replace(text, match => Mask + MaskPort(match.Groups["port"].Value, "]:", maskPort));
            }

            return text;
        }

        /// <summary>
        /// Deserializes the XML with XmlSerializer; on any failure gives false and default.
        /// </summary>
        public static bool TryXmlDeserialize<T>(this string xml, out T result, bool logError)
        {
            try
            {
                using StringReader reader = new StringReader(xml);
                result = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                return true;
            }
            catch (Exception exception)
            {
                if (logError)
                {
                    _logger.Error($"Failed to deserialize XML to {typeof(T).Name}: {exception.Message}");
                }
                result = default;
                return false;
            }
        }

        private static string MaskPort(string port, string separator, bool maskPort)
        {
            return port.Length == 0 || !maskPort ? port : separator + Mask;
        }
    }
}
