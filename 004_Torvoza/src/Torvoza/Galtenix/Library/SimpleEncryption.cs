using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// Reads the secrets the project preferences keep encrypted (the model store password,
    /// edm_ms_pw): AES in CBC mode, the key the SHA-256 hash of the shared secret, stored as base 64
    /// of the 16-byte IV followed by the cipher text.
    /// </summary>
    public static class SimpleEncryption
    {
        /// <summary>The plain text; an empty value gives an empty string, a value that is no such cipher text throws.</summary>
        public static string DecryptStringAES(string cipherText, string sharedSecret)
        {
            if (string.IsNullOrEmpty(cipherText))
                return string.Empty;
            if (string.IsNullOrEmpty(sharedSecret))
                throw new ArgumentNullException(nameof(sharedSecret));

            byte[] data = Convert.FromBase64String(cipherText);
            using (var aes = Aes.Create())
            using (var sha = SHA256.Create())
            {
                if (data.Length <= aes.BlockSize / 8)
                    throw new CryptographicException("The encrypted value holds no cipher text.");
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(sharedSecret));
                var iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                using (var stream = new CryptoStream(new MemoryStream(data, iv.Length, data.Length - iv.Length), decryptor, CryptoStreamMode.Read))
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
