/*
 * Builds a string from a SHA-256 hash of a constant salt followed by the input. The hash bytes are
 * decoded as UTF-8 text, and each character's low byte is written out in decimal.
 */
using System.Security.Cryptography;
using System.Text;

namespace Zalvevex.Http
{
    public class SecureString
    {
        private const string salt = "SALT_PLACEHOLDER";
        private static SHA256 sha = SHA256.Create();

        public SecureString()
        {
            // Each construction replaces the static hash instance that GetBase64Hash shares.
            sha = SHA256.Create();
        }

        public static string GetBase64Hash(string valueToHash)
        {
            string hash = salt + valueToHash;
            string hashString = System.Text.Encoding.UTF8.GetString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(hash)));
            string buff = string.Empty;
            byte b;
            foreach (char ch in hashString)
            {
                b = (byte)ch;
                // Decimal values are joined with no separator, so the result holds only digits.
                buff += b;
            }
            return buff;
        }
    }
}
