using System;
using System.Security.Cryptography;
using System.Text;

namespace Torritix.SupportAssist.Client.Utilities
{
    public static class CommonUtility
    {
        /// <summary>
        /// Makes the install ID from the service tag: a GUID from the SHA-256 of the upper-cased
        /// tag, so one tag in any letter case gives the same ID; empty for a null or empty tag.
        /// </summary>
        public static string GetInstallIdfrServiceTag(string serviceTag)
        {
            if (string.IsNullOrEmpty(serviceTag))
            {
                return string.Empty;
            }

            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(serviceTag.ToUpperInvariant()));
            return new Guid(hash.AsSpan(0, 16)).ToString();
        }
    }
}
