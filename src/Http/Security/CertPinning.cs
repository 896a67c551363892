/*
 * Replaces the process-wide server certificate check used by .NET web requests. For HttpWebRequest
 * senders whose host contains a fixed substring, a certificate passes only if
 * GenuineChecker.IsGenuine is true, the certificate and chain are present, the policy errors are
 * acceptable and the public key matches the stored key. Any other request passes only with no
 * policy errors.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Zalvevex.Common;

namespace Zalvevex.Http.Security
{
    public static class CertPinning
    {
        private static string PUB_KEY = "3082010A0282010100DE07100FC7CEBD23C2B4FC113BBCE95148108CD7EC6F50D3DFBFF5E01DD71B6ED5AED097206FE02A322EF92BCF46E793365F862954216F4AB45B5F798EF1AD56ECE8191C73994D41F867FDB3CFF6C90BA1D7C2FEB7DE557D4EF588649EAA0EA83FDA1D8C0F2FF3416D37EFC682E86ECD77119FB6DC4FC319A451EEE0AD33F708915A771BD83BEB52CB425FAD6004358D809CE02D2FE06933B0EBDE3C8A773076533CA036DB843AB4AE568663D1322AF5E53FAAFF600B7F293B2F3977A4F7E1A5EE1BA4B461D529BB40C5E70DD1314882C9A25E3C61BAEA6ECA8EAF69698056D3CD55372113B6D4CBA0CB89AD4F84C84B664EB05939563CFFC8796B8BFD1874770203010001";

        public static void EnableCertPinning()
        {
            // Assigning the callback overwrites any earlier one, so this should run before
            // requests that need pinning.
            ServicePointManager.ServerCertificateValidationCallback = PinPublicKey;
        }

        public static bool PinPublicKey(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            HttpWebRequest request = sender as HttpWebRequest;
            if (request != null && request.Address.Host.Contains("contestinho"))
            {
                if (!GenuineChecker.IsGenuine)
                {
                    return false;
                }

                if (certificate == null || chain == null)
                    return false;

                // This is an exact comparison: chain errors alone, such as from an untrusted root,
                // still reach the key check, but chain errors combined with a name mismatch are
                // rejected.
                if (sslPolicyErrors != SslPolicyErrors.None
                    && sslPolicyErrors != SslPolicyErrors.RemoteCertificateChainErrors)
                {
                    return false;
                }

                string currentKey = certificate.GetPublicKeyString();
                // The certificate's public key is compared as hex text with an ordinal,
                // case-sensitive match, and any other key fails.
                if (currentKey.Equals(PUB_KEY))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Senders that are not an HttpWebRequest also take this branch.
                return sslPolicyErrors == SslPolicyErrors.None;
            }
        }
    }
}
