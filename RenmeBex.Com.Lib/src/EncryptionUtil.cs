using System.Security.Cryptography;
using System.Text;

namespace RenmeBex.Com.Lib
{
    public static class EncryptionUtil
    {
        /// <summary>
        /// Lower-case hex SHA-256 of the text's UTF-8 bytes.
        /// </summary>
        public static string Sha256(string text) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(text ?? string.Empty)));
    }
}
