using System;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Torritix.SupportAssist.Client.SecurityHelper
{
    public class CertificateUtility : ICertificateUtility
    {
        /// <summary>
        /// True only when there is no policy error and, when thumbprints are given, the
        /// certificate's thumbprint is one of them.
        /// </summary>
        public bool ValidateUrlCertificate(X509Certificate2 certificate, SslPolicyErrors sslPolicyErrors, string[] thumbprints)
        {
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                return false;
            }
            return thumbprints == null || thumbprints.Contains(certificate?.Thumbprint, StringComparer.OrdinalIgnoreCase);
        }
    }
}
