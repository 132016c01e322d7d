/*
 * Decides if a certificate is accepted from its TLS policy errors and allowed thumbprints.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Torritix.SupportAssist.Client.SecurityHelper
{
    public interface ICertificateUtility
    {
        bool ValidateUrlCertificate(X509Certificate2 certificate, SslPolicyErrors sslPolicyErrors, string[] thumbprints);
    }
}
